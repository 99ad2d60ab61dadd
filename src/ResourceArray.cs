/*
 * Holds resources in insertion order in a list created only on the first add, so count, saving and
 * printing treat a null list as empty. Saving writes one id per item; loading looks each id up and
 * appends its resource in order.
 */
using System.Collections.Generic;
using System.Xml;

namespace Planetbase
{
	public class ResourceArray
	{
		private List<Resource> mResources;
		
		public ResourceArray()
		{
		}
		
		public void add(Resource resource)
		{
			if(mResources == null)
			{
				mResources = new List<Resource>();
			}
			
			mResources.Add(resource);
		}
		
		public void destroyAll()
		{
			if(mResources == null) return;
			foreach(Resource resource in mResources)
			{
				resource.destroy();
			}
			mResources.Clear();
			// Setting null returns to the never-added state; the next add builds a new list.
			mResources = null;
		}
		
		public void destroyLast()
		{
			// Requires at least one item; three items give index 2.
			int index = mResources.Count - 1;
			mResources[index].destroy();
			mResources.RemoveAt(index);
		}
		
		public int getCount()
		{
			return (mResources != null) ? mResources.Count : 0;
		}
		
		public Resource getItem(int i)
		{
			return mResources[i];
		}
		
		public void serialize(XmlNode parent, string name)
		{
			XmlNode node = Serialization.createNode(parent, name, null);
			
			if(mResources != null)
			{
				foreach(Resource resource in mResources)
				{
					Serialization.serializeInt(node, "id", resource.getId());
				}
			}
		}
		
		public void deserialize(XmlNode node)
		{
			List<int> ids = Serialization.deserializeIntList(node, "id");
			foreach(int id in ids)
			{
				Resource resource = Resource.find(id);
				// Appends to items already held rather than replacing them.
				add(resource);
			}
		}
		
		public override string ToString()
		{
			string s = string.Empty;
			
			if(mResources != null)
			{
				foreach(Resource resource in mResources)
				{
					s += resource.getName() + " ";
				}
				
				return s;
			}
			else
			{
				return "Empty";
			}
		}
	};
};
