using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	// A trader of one merchant category. It lands with a stock of the products of its category; once a
	// trade is agreed the colonists carry the goods of the base to it, and when they have all been
	// delivered it hands over what was bought and leaves.
	public class MerchantShip : LandingShip
	{
		private const float MerchantStayTime = 180.0f;

		private MerchantCategory mCategory;
		private int mCommission;
		private ProductAmounts mProductAmounts;		// Merchant stock
		private ProductAmounts mNeededProducts;		// Goods still to be delivered by the base for the agreed trade
		private ProductAmounts mPurchasedProducts;	// Goods bought by the base, handed over when the trade is complete
		private bool mTrading;
		private bool mDone;

		protected override void init(Module targetModule, Size size, VisitorShipType visitorShipType = VisitorShipType.Count)
		{
			base.init(targetModule, size, visitorShipType);

			mCommission = Random.Range(1, 7) * 5;
			generateStock();
		}

		// Picks the category of a random product on offer, and stocks products of that category up to
		// half of the cargo space.
		private void generateStock()
		{
			List<Product> products = new List<Product>();
			foreach (ResourceType resourceType in TypeList<ResourceType, ResourceTypeList>.get())
			{
				if (!resourceType.isInmaterial() && resourceType.getValue() > 0)
				{
					products.Add(new ProductResource(resourceType));
				}
			}
			foreach (Specialization specialization in SpecializationList.getBotSpecializations())
			{
				if (Singleton<TechManager>.getInstance().isBotSpecializationEnabled(specialization))
				{
					products.Add(new ProductBot(specialization));
				}
			}
			foreach (Tech tech in TypeList<Tech, TechList>.get())
			{
				if (!Singleton<TechManager>.getInstance().isAcquired(tech))
				{
					products.Add(new ProductTech(tech));
				}
			}

			mProductAmounts = new ProductAmounts();
			mProductAmounts.setName("stock");
			mCategory = products[Random.Range(0, products.Count)].getMerchantCategory();

			int maxStockSpace = getMaxCargoSpace() / 2;
			while (products.Count > 0)
			{
				int index = Random.Range(0, products.Count);
				Product product = products[index];
				products.RemoveAt(index);

				if (product.getMerchantCategory() == mCategory)
				{
					int amount = product is ProductTech ? 1 : (product is ProductBot ? Random.Range(1, 3) : Random.Range(2, 9));
					while (amount > 0 && mProductAmounts.getCargoSpace() + amount * product.getCargoSpace() > maxStockSpace)
					{
						--amount;
					}

					if (amount > 0)
					{
						mProductAmounts.add(product, amount);
					}
				}
			}
		}

		public ProductAmounts getProductAmounts()
		{
			return mProductAmounts;
		}

		public ProductAmounts getNeededProducts()
		{
			return mNeededProducts;
		}

		public int getMaxCargoSpace()
		{
			return mSize == Size.Large ? 40 : 20;
		}

		public int getCommission()
		{
			return mCommission;
		}

		public string getMerchantName()
		{
			return StringList.get("merchant_" + Util.camelCaseToLowercase(mCategory.ToString()));
		}

		public Texture2D getMerchantIcon()
		{
			return ResourceList.StaticIcons.Trade;
		}

		public string getMerchantDescription()
		{
			return StringList.get("merchant_" + Util.camelCaseToLowercase(mCategory.ToString()) + "_description");
		}

		public bool canTrade()
		{
			return isLanded() && !mDone && mNeededProducts == null;
		}

		public void startTrading()
		{
			mTrading = true;
		}

		public void cancelTrading()
		{
			mTrading = false;
		}

		// True while the goods of an agreed trade are being delivered.
		public bool isTrading()
		{
			return mNeededProducts != null;
		}

		// Goods that are not material (coins) are paid at once; the rest must be brought to the ship.
		public void onTradeAgreed(ProductAmounts baseAmounts, ProductAmounts merchantAmounts)
		{
			mTrading = false;
			mPurchasedProducts = merchantAmounts;
			mPurchasedProducts.setName("purchased-products");
			mNeededProducts = new ProductAmounts();
			mNeededProducts.setName("needed-products");

			foreach (ProductAmount productAmount in merchantAmounts)
			{
				mProductAmounts.remove(productAmount.getProduct(), productAmount.getAmount());
			}

			foreach (ProductAmount productAmount in baseAmounts)
			{
				if (!productAmount.getProduct().deinstantiateInmaterial(productAmount.getAmount()))
				{
					mNeededProducts.add(productAmount.getProduct(), productAmount.getAmount());
				}
			}

			if (mNeededProducts.getCount() == 0)
			{
				completeTrade();
			}
		}

		public void tradeResource(Resource resource)
		{
			mNeededProducts.remove(new ProductResource(resource.getResourceType()), 1);
			resource.destroy();

			if (mNeededProducts.getCount() == 0)
			{
				completeTrade();
			}
		}

		private void completeTrade()
		{
			foreach (ProductAmount productAmount in mPurchasedProducts)
			{
				productAmount.getProduct().instantiate(getSpawnPosition(0), productAmount.getAmount());
			}

			mPurchasedProducts = null;
			mNeededProducts = null;
			mDone = true;
		}

		public void dismiss()
		{
			mDone = true;
		}

		protected override bool canTakeOff()
		{
			return !mTrading && mNeededProducts == null && base.canTakeOff() && (mDone || mStateTime > MerchantStayTime);
		}

		public override void destroy()
		{
			// Goods still marked for this trader go back to the base.
			if (mNeededProducts != null)
			{
				foreach (ProductAmount productAmount in mNeededProducts)
				{
					for (int i = 0; i < productAmount.getAmount(); ++i)
					{
						productAmount.getProduct().unmarkForTrading(mId);
					}
				}
				mNeededProducts = null;
			}

			base.destroy();
		}

		public override string getName()
		{
			return getMerchantName();
		}

		public override Texture2D getIcon()
		{
			return getMerchantIcon();
		}

		protected override GameObject getPrefab()
		{
			return ResourceUtil.loadPrefab("Prefabs/Ships/PrefabMerchantShip" + (mSize == Size.Large ? "Large" : "Small"));
		}

		protected override void serialize(XmlNode parent, string name)
		{
			base.serialize(parent, name);

			XmlNode node = parent.LastChild;
			Serialization.serializeInt(node, "category", (int)mCategory);
			Serialization.serializeInt(node, "commission", mCommission);
			Serialization.serializeBool(node, "done", mDone);
			mProductAmounts.serialize(node, "stock");

			if (mNeededProducts != null)
			{
				mNeededProducts.serialize(node, "needed-products");
				mPurchasedProducts.serialize(node, "purchased-products");
			}
		}

		protected override void deserialize(XmlNode node)
		{
			base.deserialize(node);

			mCategory = (MerchantCategory)Serialization.deserializeInt(node["category"]);
			mCommission = Serialization.deserializeInt(node["commission"]);
			mDone = Serialization.deserializeBool(node["done"]);
			mProductAmounts = new ProductAmounts();
			mProductAmounts.deserialize(node["stock"]);

			XmlNode neededProductsNode = node["needed-products"];
			if (neededProductsNode != null)
			{
				mNeededProducts = new ProductAmounts();
				mNeededProducts.deserialize(neededProductsNode);
				mPurchasedProducts = new ProductAmounts();
				mPurchasedProducts.deserialize(node["purchased-products"]);
			}
		}
	}
}
