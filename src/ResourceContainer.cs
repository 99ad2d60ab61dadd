/*
 * The resources embedded in a selectable (a component's inputs, products or stored goods), up to a
 * capacity. The resources themselves are saved with the others; the container saves its capacity
 * and their ids, so it must be loaded after them.
 */
using System.Collections.Generic;
using System.Xml;

namespace Planetbase
{
	public class ResourceContainer
	{
		private int mCapacity;
		private Selectable mParent;
		private List<Resource> mResources = new List<Resource>();

		public ResourceContainer(int capacity, Selectable parent)
		{
			mCapacity = capacity;
			mParent = parent;
		}

		// For loading: deserialize sets the capacity.
		public ResourceContainer(Selectable parent)
		{
			mParent = parent;
		}

		public void add(Resource resource)
		{
			mResources.Add(resource);
			resource.setContainer(this);
		}

		public void remove(Resource resource)
		{
			mResources.Remove(resource);
			resource.setContainer(null);
		}

		// Removes and returns the first resource of the type, or null.
		public Resource remove(ResourceType resourceType)
		{
			Resource resource = findResource(resourceType);
			if(resource != null)
			{
				remove(resource);
			}
			return resource;
		}

		// Removes and returns the first resource of the subtype, or null.
		public Resource remove(ResourceSubtype subtype)
		{
			foreach(Resource resource in mResources)
			{
				if(resource.getSubtype() == subtype)
				{
					remove(resource);
					return resource;
				}
			}
			return null;
		}

		// Takes the resource out to be carried away.
		public void extract(Resource resource)
		{
			remove(resource);
		}

		public Resource extract(ResourceType resourceType)
		{
			return remove(resourceType);
		}

		public Resource findResource(ResourceType resourceType)
		{
			foreach(Resource resource in mResources)
			{
				if(resource.getResourceType() == resourceType)
				{
					return resource;
				}
			}
			return null;
		}

		public bool contains(ResourceType resourceType)
		{
			return findResource(resourceType) != null;
		}

		public bool contains(ResourceSubtype subtype)
		{
			foreach(Resource resource in mResources)
			{
				if(resource.getSubtype() == subtype)
				{
					return true;
				}
			}
			return false;
		}

		public int getCountOf(ResourceType resourceType)
		{
			int count = 0;
			foreach(Resource resource in mResources)
			{
				if(resource.getResourceType() == resourceType)
				{
					++count;
				}
			}
			return count;
		}

		public void destroyResources()
		{
			foreach(Resource resource in mResources)
			{
				resource.destroy();
			}
			mResources.Clear();
		}

		public List<Resource> getResources() { return mResources; }
		public Selectable getParent() { return mParent; }
		public int getCapacity() { return mCapacity; }
		public int getResourceCount() { return mResources.Count; }
		public int getSpaceLeft() { return mCapacity - mResources.Count; }
		public bool isSpaceAvailable() { return mResources.Count < mCapacity; }
		public float getStoragetRatio() { return (float)mResources.Count / mCapacity; }

		public void serialize(XmlNode parent, string name)
		{
			XmlNode node = Serialization.createNode(parent, name);
			Serialization.serializeInt(node, "capacity", mCapacity);
			foreach(Resource resource in mResources)
			{
				Serialization.serializeInt(node, "resource", resource.getId());
			}
		}

		public void deserialize(XmlNode node)
		{
			mCapacity = Serialization.deserializeInt(node["capacity"]);
			foreach(int id in Serialization.deserializeIntList(node, "resource"))
			{
				add(Resource.find(id));
			}
		}
	}
}
