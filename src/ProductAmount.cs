/*
 * Pairs a product with an integer count and writes both to and from XML. getValue multiplies the
 * product's unit value by the count, e.g. a value of 20 and an amount of 3 give 60.
 */
using System.Xml;
namespace Planetbase
{
	/// <summary>
	/// Product and its amount.
	/// </summary>
	public class ProductAmount
	{
		public ProductAmount(Product product, int amount)
		{
			mProduct = product;
			mAmount  = amount;
		}

		/// <summary>
		/// This empty form is for deserialize, which fills both fields.
		/// </summary>
		public ProductAmount()
		{
		}

		public Product getProduct()
		{
			return mProduct;
		}

		public int getAmount()
		{
			return mAmount;
		}

		public void setAmount(int amount)
		{
			mAmount  = amount;
		}

		public void serialize(XmlNode parent, string name)
		{
			XmlNode node = Serialization.createNode(parent, name);
			// The product is written under a "product" child and the count as "amount", which are
			// the names deserialize reads back.
			mProduct.serialize(node, "product");
			Serialization.serializeInt(node, "amount", mAmount);
		}

		public void deserialize(XmlNode node)
		{
			XmlNode productNode = node["product"];
			// The stored type name chooses the concrete Product subclass; the new product then
			// reads its own data from the same node.
			mProduct = Product.create(Serialization.deserializeType(productNode));
			mProduct.deserialize(productNode);
			mAmount  = Serialization.deserializeInt(node["amount"]);
		}

		public int getValue()
		{
			return mProduct.getValue() * mAmount;
		}

		public override string ToString()
		{
			return mProduct.getName() + ": " + mAmount;
		}

		// Private
		private Product mProduct;
		private int mAmount;
	}
}
