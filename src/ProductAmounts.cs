/*
 * Keeps a named set of product counts keyed by each product's id, so the same product added twice
 * merges into one entry. Value, cargo space and totals are summed over the entries on every call;
 * nothing is cached. serialize writes the name and one "product-amount" child per entry.
 * deserialize sends each child through add, so it merges with any entries the object already
 * holds.
 */
using System.Collections.Generic;
using System.Xml;
namespace Planetbase
{
	/// <summary>
	/// A collection of products and their amounts.
	/// </summary>
	public class ProductAmounts
	{
		public ProductAmounts()
		{
		}

		/// <summary>
		/// Each resource type is wrapped in a ProductResource; passing null gives an empty
		/// collection.
		/// </summary>
		public ProductAmounts(ResourceAmounts resourceAmounts)
		{
			if(resourceAmounts != null)
			{
				foreach(ResourceAmount resourceAmount in resourceAmounts)
				{
					add(new ProductResource(resourceAmount.getResourceType()), resourceAmount.getAmount());
				}
			}
		}

		/// <summary>
		/// Lets foreach walk the entries directly, in the dictionary's unspecified order.
		/// </summary>
		public IEnumerator<ProductAmount> GetEnumerator()
		{
			return mProductAmounts.Values.GetEnumerator();
		}

		public ProductAmounts clone()
		{
			ProductAmounts productAmounts = new ProductAmounts();
			foreach(ProductAmount productAmount in mProductAmounts.Values)
			{
				// The copy gets new ProductAmount entries, so counts change independently, but the
				// Product objects are shared with the original.
				productAmounts.mProductAmounts.Add(productAmount.getProduct().getId(), new ProductAmount(productAmount.getProduct(), productAmount.getAmount()));
			}

			return productAmounts;
		}

		public void add(Product product, int amount = 1)
		{
			ProductAmount productAmount = null;
			string        key           = product.getId();
			// Adding to an existing id sums the amounts, e.g. 3 then 2 gives 5.
			if(mProductAmounts.TryGetValue(key, out productAmount))
			{
				productAmount.setAmount(productAmount.getAmount() + amount);
			}
			else
			{
				mProductAmounts.Add(key, new ProductAmount(product, amount));
			}
		}

		public int getProductCount(Product product)
		{
			ProductAmount result = null;
			if(mProductAmounts.TryGetValue(product.getId(), out result))
			{
				return result.getAmount();
			}

			return 0;
		}

		public void remove(Product product, int amount = 1)
		{
			ProductAmount productAmount = null;
			string        key           = product.getId();
			if(mProductAmounts.TryGetValue(key, out productAmount))
			{
				// Removing at least the held amount drops the entry, so no entry is kept at zero
				// or below, e.g. 5 minus 7 removes the key. A product not present is ignored.
				int result = productAmount.getAmount() - amount;
				if(result > 0)
				{
					productAmount.setAmount(result);
				}
				else
				{
					mProductAmounts.Remove(key);
				}
			}
		}

		public int getValue()
		{
			int productsValue = 0;
			foreach(ProductAmount productAmount in mProductAmounts.Values)
			{
				productsValue += productAmount.getProduct().getValue() * productAmount.getAmount();
			}

			return productsValue;
		}

		/// <summary>
		/// Counts distinct products, while getTotalAmount sums their amounts, e.g. 3 of A and 2 of
		/// B give 2 here and 5 there.
		/// </summary>
		public int getCount()
		{
			return mProductAmounts.Count;
		}

		public int getCargoSpace()
		{
			int result = 0;
			foreach(ProductAmount productAmount in mProductAmounts.Values)
			{
				// Cargo space per unit times amount, summed over all products.
				result += productAmount.getProduct().getCargoSpace() * productAmount.getAmount();
			}

			return result;
		}

		public int getTotalAmount()
		{
			int result = 0;
			foreach(ProductAmount productAmount in mProductAmounts.Values)
			{
				result += productAmount.getAmount();
			}

			return result;
		}

		public void setName(string name)
		{
			mName = name;
		}
		public string getName()
		{
			return mName;
		}

		public void serialize(XmlNode parent, string name)
		{
			XmlNode node = Serialization.createNode(parent, name);
			Serialization.serializeString(node, "name", mName);
			foreach(ProductAmount productAmount in mProductAmounts.Values)
			{
				productAmount.serialize(node, "product-amount");
			}
		}

		public void deserialize(XmlNode node)
		{
			mName         = Serialization.deserializeString(node["name"]);
			foreach(XmlNode child in node.ChildNodes)
			{
				// Other children, such as the "name" node, are skipped.
				if(child.Name == "product-amount")
				{
					ProductAmount productAmount = new ProductAmount();
					productAmount.deserialize(child);
					add(productAmount.getProduct(), productAmount.getAmount());
				}
			}
		}

		// Private
		private string                              mName;
		private Dictionary<string, ProductAmount>   mProductAmounts = new Dictionary<string, ProductAmount>();
	}
}
