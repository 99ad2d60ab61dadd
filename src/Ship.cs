/*
 * Ships join a shared static list when constructed and leave it through destroy. updateAll steps
 * each ship and only then destroys those queued by destroyDeferred, so a ship can ask for removal
 * during its own update without the list changing under the loop. A ship counts as destroyed once
 * the base end has destroyed its GameObject and nulled the field. serializeAll saves the live
 * ships, and deserializeAll rebuilds them from the saved type name.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	// Anything that flies in: the colony ship and the landing ships. Keeps the list of ships, with
	// their update, save and load, and the root object and audio source every ship has.
	public abstract class Ship : Selectable
	{
		/// <summary>
		/// Holds every constructed ship until destroy or destroyAll; updateAll, find and
		/// serializeAll walk it.
		/// </summary>
		private static List<Ship> mShips = new List<Ship>();
		/// <summary>
		/// Ships queued by destroyDeferred; they are destroyed after the update pass and the list
		/// is then cleared.
		/// </summary>
		private static List<Ship> mPendingDestruction = new List<Ship>();

		protected GameObject mObject;
		protected AudioSource mAudioSource;
		protected int mId;

		protected Ship()
		{
			// A fresh id from the generator; deserialize replaces it with the saved one.
			mId = Singleton<IdGenerator>.getInstance().generate();
			mObject = new GameObject();
			mObject.name = GetType().Name;
			mAudioSource = mObject.AddComponent<AudioSource>();
			mShips.Add(this);
		}

		public virtual void update(float timeStep)
		{
		}

		public override void destroy()
		{
			// The base end nulls the object, so isDestroyed is already true by the time the ship
			// leaves the list.
			end();
			mShips.Remove(this);
		}

		protected virtual void end()
		{
			base.destroy();

			if (mSelected)
			{
				Selection.clear();
			}

			Object.Destroy(mObject);
			mObject = null;
		}

		protected void destroyDeferred()
		{
			// The Contains check keeps a ship from being queued twice in one frame.
			if (!mPendingDestruction.Contains(this))
			{
				mPendingDestruction.Add(this);
			}
		}

		public override bool isDestroyed()
		{
			return mObject == null;
		}

		public override GameObject getGameObject()
		{
			return mObject;
		}

		public override Vector3 getPosition()
		{
			return mObject.transform.position;
		}

		public Vector3 getDirection()
		{
			return mObject.transform.forward;
		}

		public override Location getLocation()
		{
			return Location.Exterior;
		}

		public override float getHeight()
		{
			return getRadius();
		}

		public override int getId()
		{
			return mId;
		}

		protected virtual void serialize(XmlNode parent, string name)
		{
			// The class name goes into the node so deserializeAll can tell which kind of ship to
			// rebuild.
			XmlNode node = Serialization.createNode(parent, name, GetType().Name);

			Serialization.serializeInt(node, "id", mId);
			Serialization.serializeVector3(node, "position", mObject.transform.position);
			Serialization.serializeQuaternion(node, "orientation", mObject.transform.rotation);
		}

		protected virtual void deserialize(XmlNode node)
		{
			mId = Serialization.deserializeId(node["id"]);
			mObject.transform.position = Serialization.deserializeVector3(node["position"]);
			mObject.transform.rotation = Serialization.deserializeQuaternion(node["orientation"]);
		}

		public static T getFirstOfType<T>() where T : Ship
		{
			for (int i = 0; i < mShips.Count; ++i)
			{
				T ship = mShips[i] as T;
				if (ship != null && !ship.isDestroyed())
				{
					return ship;
				}
			}

			return null;
		}

		public static Ship find(int id)
		{
			for (int i = 0; i < mShips.Count; ++i)
			{
				if (mShips[i].mId == id)
				{
					return mShips[i];
				}
			}

			return null;
		}

		public static Ship find(GameObject gameObject)
		{
			for (int i = 0; i < mShips.Count; ++i)
			{
				if (mShips[i].mObject == gameObject)
				{
					return mShips[i];
				}
			}

			return null;
		}

		public static void updateAll(float timeStep, int frameIndex)
		{
			// The count is read once, so ships created during this pass join the list but are
			// first updated in the next call.
			int count = mShips.Count;
			for (int i = 0; i < count; ++i)
			{
				mShips[i].update(timeStep);
			}

			for (int i = 0; i < mPendingDestruction.Count; ++i)
			{
				// A queued ship that was destroyed directly in the meantime is skipped rather than
				// torn down twice.
				if (!mPendingDestruction[i].isDestroyed())
				{
					mPendingDestruction[i].destroy();
				}
			}
			mPendingDestruction.Clear();
		}

		public static void destroyAll()
		{
			for (int i = 0; i < mShips.Count; ++i)
			{
				// Calls end rather than destroy, so the list is not shrunk while being walked; it
				// is cleared in one go afterwards.
				mShips[i].end();
			}
			mShips.Clear();
			mPendingDestruction.Clear();
		}

		public static void serializeAll(XmlNode rootNode, string name)
		{
			XmlNode node = Serialization.createNode(rootNode, name);

			for (int i = 0; i < mShips.Count; ++i)
			{
				if (!mShips[i].isDestroyed())
				{
					mShips[i].serialize(node, "ship");
				}
			}
		}

		public static void deserializeAll(XmlNode node)
		{
			foreach (XmlNode shipNode in node.ChildNodes)
			{
				if (shipNode.Name == "ship")
				{
					string typeName = Serialization.deserializeType(shipNode);
					// Any other type name is handed to LandingShip.create.
					if (typeName == typeof(ColonyShip).Name)
					{
						ColonyShip.create(shipNode);
					}
					else
					{
						LandingShip.create(typeName, shipNode);
					}
				}
			}
		}
	}
}
