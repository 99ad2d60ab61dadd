/*
 * The storage slots of a storage module: a square grid over its floor, inside its radius with a
 * slot's width left free at the edge. Each slot saves its own resources.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	public class ResourceStorage
	{
		private const float SlotSpacing = 1.25f;
		private const float SlotHeight = 2.0f;

		private List<StorageSlot> mSlots = new List<StorageSlot>();

		// For loading: deserialize creates the slots.
		public ResourceStorage()
		{
		}

		public ResourceStorage(Vector3 floorPosition, float radius)
		{
			float maxDistance = radius - SlotSpacing;
			int halfCount = Mathf.FloorToInt(maxDistance / SlotSpacing);
			for(int i = -halfCount; i <= halfCount; ++i)
			{
				for(int j = -halfCount; j <= halfCount; ++j)
				{
					Vector3 offset = new Vector3(i * SlotSpacing, 0.0f, j * SlotSpacing);
					if(offset.magnitude <= maxDistance)
					{
						mSlots.Add(new StorageSlot(floorPosition + offset, SlotHeight));
					}
				}
			}
		}

		// The nearest slot with space left, or null.
		public StorageSlot findFreeSlot(Vector3 position)
		{
			StorageSlot closest = null;
			float minSqrDistance = float.MaxValue;
			foreach(StorageSlot slot in mSlots)
			{
				float sqrDistance = (slot.getPosition() - position).sqrMagnitude;
				if(slot.isSpaceAvailable() && sqrDistance < minSqrDistance)
				{
					closest = slot;
					minSqrDistance = sqrDistance;
				}
			}
			return closest;
		}

		// Slots with space left.
		public int getEmptySlotCount()
		{
			int count = 0;
			foreach(StorageSlot slot in mSlots)
			{
				if(slot.isSpaceAvailable())
				{
					++count;
				}
			}
			return count;
		}

		// The share of slots that are full.
		public float getSpaceRatio()
		{
			return mSlots.Count > 0 ? 1.0f - (float)getEmptySlotCount() / mSlots.Count : 0.0f;
		}

		public void destroy()
		{
			foreach(StorageSlot slot in mSlots)
			{
				slot.destroy();
			}
		}

		public void serialize(XmlNode parent, string name)
		{
			XmlNode node = Serialization.createNode(parent, name);
			foreach(StorageSlot slot in mSlots)
			{
				slot.serialize(node, "storage-slot");
			}
		}

		public void deserialize(XmlNode node)
		{
			foreach(XmlNode child in node.ChildNodes)
			{
				if(child.Name == "storage-slot")
				{
					StorageSlot slot = new StorageSlot();
					slot.deserialize(child);
					mSlots.Add(slot);
				}
			}
		}
	}
}
