using System.Xml;
using UnityEngine;
namespace Planetbase
{
	/// <summary>
	/// A resource or a tech.
	/// </summary>
	public abstract class Product
	{
		protected Product()
		{
		}

		public abstract Texture2D getIcon();
		public abstract string getName();
		public abstract int getValue();
		public abstract MerchantCategory getMerchantCategory();
		public abstract void serialize(XmlNode parent, string name);
		public abstract void deserialize(XmlNode node);
		public abstract void instantiate(Vector3 position, int amount);
		public abstract string getId();

		/// <summary>
		/// Marks the product for trading. The base implementation always allows trading.
		/// </summary>
		/// <param name="traderId">Identifier of the trader</param>
		/// <returns>True, if the product can be traded, false if not.</returns>
		public virtual bool markForTrading(int traderId)
		{
			return true;
		}

		/// <summary>
		/// Unmarks the product. The base implementation does nothing.
		/// </summary>
		/// <param name="traderId">Identifier of the trader</param>
		public virtual void unmarkForTrading(int traderId)
		{
		}

		/// <summary>
		/// Deinstantiates a product which is not physical. The base implementation always returns false.
		/// </summary>
		/// <param name="amount">Amount to deinstantiate.</param>
		/// <returns>True, if the product was inmaterial, false otherwise.</returns>
		public virtual bool deinstantiateInmaterial(int amount)
		{
			return false;
		}

		public static Product create(string typeName)
		{
			if(typeName == typeof(ProductResource).Name)
			{
				return new ProductResource();
			}
			else if(typeName == typeof(ProductBot).Name)
			{
				return new ProductBot();
			}
			else if(typeName == typeof(ProductTech).Name)
			{
				return new ProductTech();
			}

			Debug.LogError("Unknown product: " + typeName);

			return null;
		}

		public virtual int getCargoSpace()
		{
			return 0;
		}
	}
}
