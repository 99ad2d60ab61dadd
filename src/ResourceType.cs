/*
 * Base of every good. Each derived class sets its model, icon, size, value and flags in its
 * constructor; names come from the string tables ("resource_<name>" and "resource_<name>_plural",
 * the class name snake-cased). The type index is set by ResourceTypeList in registration order.
 */
using UnityEngine;

namespace Planetbase
{
	public abstract class ResourceType
	{
		// Flags combined in mFlags.
		public static class Flags
		{
			public const int Weapon = 1;
			// Not a physical object: only an amount (coins).
			public const int Inmaterial = 2;
			// Held by the consumer while it is consumed.
			public const int Wearable = 8;
			// Has a manufacture limit.
			public const int Managed = 64;
			// Rots away when left lying loose for ResourceDecayTime.
			public const int Decays = 128;
			public const int Tradeable = 256;
		}

		public static readonly Vector3 LargeResourceSize = new Vector3(1.0f, 0.5f, 1.0f);
		public static readonly Vector3 SmallResourceSize = new Vector3(0.5f, 0.25f, 0.5f);
		public static readonly Vector3 DrinkResourceSize = new Vector3(0.25f, 0.25f, 0.25f);

		// Meal subtypes, in the order of a meal's unpacked models.
		private static readonly ResourceSubtype[] MealSubtypes = { ResourceSubtype.Basic, ResourceSubtype.Salad, ResourceSubtype.Pasta, ResourceSubtype.Burger };

		protected Color mStatsColor;
		protected GameObject mModel;
		protected GameObject[] mUnpackedModels;
		protected Texture2D mIcon;
		protected Vector3 mSize = SmallResourceSize;
		protected int mValue;
		protected int mFlags;
		protected MerchantCategory mMerchantCategory;
		protected CharacterIndicator mStatusRecovery = CharacterIndicator.Count;
		protected float mStatusRecoveryAmount;
		protected float mConsumptionTime;
		private int mTypeIndex;

		public static bool isMealSubtype(ResourceSubtype subtype)
		{
			return System.Array.IndexOf(MealSubtypes, subtype) != -1;
		}

		public string getName()
		{
			return StringList.get("resource_" + Util.camelCaseToLowercase(GetType().Name));
		}

		public string getNamePlural()
		{
			return StringList.get("resource_" + Util.camelCaseToLowercase(GetType().Name) + "_plural");
		}

		public Texture2D getIcon() { return mIcon; }
		public GameObject getModel() { return mModel; }
		public Color getStatsColor() { return mStatsColor; }
		public Vector3 getSize() { return mSize; }
		public int getValue() { return mValue; }
		public MerchantCategory getMerchantCategory() { return mMerchantCategory; }
		public CharacterIndicator getStatusRecovery() { return mStatusRecovery; }
		public float getStatusRecoveryAmount() { return mStatusRecoveryAmount; }
		public float getConsumptionTime() { return mConsumptionTime; }
		public bool hasFlag(int flag) { return (mFlags & flag) != 0; }
		public bool isInmaterial() { return hasFlag(Flags.Inmaterial); }
		public int getTypeIndex() { return mTypeIndex; }
		public void setTypeIndex(int typeIndex) { mTypeIndex = typeIndex; }

		/// <summary>
		/// The model a resource shows once unpacked to be consumed, or null if it keeps its packed
		/// one. Meals have one per meal subtype; any other subtype takes the first.
		/// </summary>
		public GameObject getUnpackedModel(ResourceSubtype subtype)
		{
			if(mUnpackedModels == null)
			{
				return null;
			}

			int index = Mathf.Clamp(System.Array.IndexOf(MealSubtypes, subtype), 0, mUnpackedModels.Length - 1);
			return mUnpackedModels[index];
		}

		protected Texture2D loadIcon()
		{
			return ResourceUtil.loadIconColor("Resources/icon_" + Util.camelCaseToLowercase(GetType().Name));
		}

		protected GameObject loadModel()
		{
			return ResourceUtil.loadPrefab("Prefabs/Resources/Prefab" + GetType().Name);
		}

		protected GameObject loadModelUnpacked(string name)
		{
			return ResourceUtil.loadPrefab("Prefabs/Resources/Prefab" + GetType().Name + "Unpacked" + name);
		}
	}
}
