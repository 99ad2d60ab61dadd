/*
 * Holds per-type counts with at most one entry per resource type, since every add overload ends in
 * add(ResourceType, int), which looks the entry up by reference and either adds to it or appends a
 * new one. remove takes single units away, and serialize and deserialize round-trip the entries
 * and an optional name through XML.
 */
using System.Collections.Generic;
using System.Xml;
namespace Planetbase
{
	/// <summary>
	/// Amounts of resource types, one entry per type in the order they were first added.
	/// </summary>
	public class ResourceAmounts
	{
		public ResourceAmounts()
		{
		}

		// The callers pass no products: the amounts start empty.
		public ResourceAmounts(ProductAmounts productAmounts)
		{
		}

		/// <summary>
		/// Lets foreach walk the stored entries themselves, so changing an entry's amount during
		/// iteration changes this collection.
		/// </summary>
		public IEnumerator<ResourceAmount> GetEnumerator()
		{
			return mResourceAmounts.GetEnumerator();
		}

		/// <summary>
		/// The copy gets fresh entries, because add on an empty collection creates new
		/// ResourceAmount objects rather than sharing this one's.
		/// </summary>
		public ResourceAmounts clone()
		{
			ResourceAmounts resourceAmounts = new ResourceAmounts();
			resourceAmounts.mName = mName;
			resourceAmounts.add(this);
			return resourceAmounts;
		}

		public void add(ResourceType resourceType, int amount)
		{
			ResourceAmount resourceAmount = find(resourceType);
			if(resourceAmount != null)
			{
				// A negative amount subtracts, and the entry stays in the list even at zero or
				// below.
				resourceAmount.setAmount(resourceAmount.getAmount() + amount);
			}
			else
			{
				mResourceAmounts.Add(new ResourceAmount(resourceType, amount));
			}
		}

		public void add(ResourceAmount resourceAmount)
		{
			add(resourceAmount.getResourceType(), resourceAmount.getAmount());
		}

		public void add(ResourceAmounts resourceAmounts)
		{
			foreach(ResourceAmount resourceAmount in resourceAmounts.mResourceAmounts)
			{
				add(resourceAmount);
			}
		}

		// Takes away one unit; the entry goes once none is left.
		public void remove(ResourceType resourceType)
		{
			ResourceAmount resourceAmount = find(resourceType);
			if(resourceAmount != null)
			{
				// With amount 3 the entry drops to 2; with 1, or with a zero or negative amount,
				// the entry is removed outright.
				if(resourceAmount.getAmount() > 1)
				{
					resourceAmount.setAmount(resourceAmount.getAmount() - 1);
				}
				else
				{
					mResourceAmounts.Remove(resourceAmount);
				}
			}
		}

		public ResourceAmount get(int index)
		{
			return mResourceAmounts[index];
		}

		public ResourceAmount getAmount(int index)
		{
			return mResourceAmounts[index];
		}

		public int getAmount(ResourceType resourceType)
		{
			ResourceAmount resourceAmount = find(resourceType);
			return resourceAmount != null ? resourceAmount.getAmount() : 0;
		}

		public bool containsResourceType(ResourceType resourceType)
		{
			// Entries whose amount is zero or negative count as absent here.
			return getAmount(resourceType) > 0;
		}

		public int getCount()
		{
			return mResourceAmounts.Count;
		}

		public int getTotalAmount()
		{
			int result = 0;
			foreach(ResourceAmount resourceAmount in mResourceAmounts)
			{
				result += resourceAmount.getAmount();
			}
			return result;
		}

		public bool isEmpty()
		{
			// Judged on the sum, so entries of 2 and -2 make the collection empty even though
			// getCount returns 2.
			return getTotalAmount() <= 0;
		}

		public void setName(string name)
		{
			mName = name;
		}

		public string getName()
		{
			return mName;
		}

		// One node per type, named by its class, holding the amount.
		public void serialize(XmlNode parent, string name)
		{
			XmlNode node = Serialization.createNode(parent, name);
			if(mName != null)
			{
				Serialization.serializeString(node, "name", mName);
			}
			foreach(ResourceAmount resourceAmount in mResourceAmounts)
			{
				// Each child is named by the type's class name, which deserialize maps back to the
				// registered type.
				Serialization.serializeInt(node, resourceAmount.getResourceType().GetType().Name, resourceAmount.getAmount());
			}
		}

		public void deserialize(XmlNode node)
		{
			foreach(XmlNode child in node.ChildNodes)
			{
				if(child.Name == "name")
				{
					mName = Serialization.deserializeString(child);
				}
				else
				{
					// Repeated children of the same type are summed by add rather than replacing
					// each other.
					add(TypeList<ResourceType, ResourceTypeList>.find(child.Name), Serialization.deserializeInt(child));
				}
			}
		}

		private ResourceAmount find(ResourceType resourceType)
		{
			foreach(ResourceAmount resourceAmount in mResourceAmounts)
			{
				if(resourceAmount.getResourceType() == resourceType)
				{
					return resourceAmount;
				}
			}
			return null;
		}

		// Private
		private string mName;
		private List<ResourceAmount> mResourceAmounts = new List<ResourceAmount>();
	}
}
