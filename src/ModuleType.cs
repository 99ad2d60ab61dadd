/*
 * Describes the shared data for each kind of base module: allowed size indices, generation and
 * storage amounts, a flag bitmask, cost, per-size models and display strings. Subclass
 * constructors assign the protected fields and then call initStrings. Prefab, icon and string keys
 * all come from the runtime class name with "ModuleType" removed. Arrays that vary by size are
 * indexed by size index. Models are loaded lazily on the first createModel call and cached in
 * mModels.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	// Models the common properties of the different module types.
	public abstract class ModuleType : Localizable
	{
		/// <summary>
		/// Each flag is a distinct power of two, so flags can be OR-ed together into mFlags and
		/// tested one at a time with hasFlag.
		/// </summary>
		public const int FlagLandingPad = 1;
		public const int FlagMine = 2;
		public const int FlagAirlock = 4;
		public const int FlagStorage = 8;
		public const int FlagDome = 16;
		public const int FlagLightAtNight = 32;
		public const int FlagNeedsWind = 64;
		public const int FlagNeedsLight = 128; // less effective w/o light
		public const int FlagNoFoundations = 256;
		public const int FlagGrowing = 512;
		public const int FlagDeadEnd = 1024;
		public const int FlagWalkable = 2048;
		public const int FlagBlinkingLights = 4096;
		public const int FlagSnapComponents = 8192;
		public const int FlagStarport = 16384;
		public const int FlagAutoRotate = 32768;
		public const int FlagAnimated = 65536;
		public const int FlagCylindricalBase = 131072;
		public const int FlagRemotelyOperated = 262144;
		public const int FlagScanAnimation = 524288;
		public const int FlagPriorityControls = 1048576;
		public const int FlagAntiMeteorLaser = 2097152;
		public const int FlagHumanOnly = 4194304;
		public const int FlagElectricalSystem = 8388608;

		protected int mMinSize = 0;
		protected int mMaxSize = 2;
		protected int mExtraSize;
		protected Tech mExtraSizeTech;
		protected int mDefaultSize = 1;
		protected bool mBaseType = false;
		protected int mPowerStorageCapacity = 0;
		protected int mWaterStorageCapacity = 0;
		protected int mOxygenGeneration = 0;
		protected int mPowerGeneration = 0;
		protected int mWaterGeneration = 0;

		protected bool mExterior = false;
		protected ModuleType.LayoutType mLayoutType = ModuleType.LayoutType.Normal;
		protected ComponentType[] mComponentTypes;
		protected ComponentType[][] mComponentTypesSizes;
		/// <summary>
		/// Defaults to the shared BaseCosts table, indexed by size index in calculateCost; size
		/// index 2 costs 4 of each resource.
		/// </summary>
		protected int[] mBaseCosts = BaseCosts;
		public static readonly int[] BaseCosts = new int[] { 1, 2, 4, 7, 10 };

		protected Texture2D mIcon = null;
		/// <summary>
		/// One slot per entry in Module.ValidSizes, indexed by size index and filled by loadPrefabs
		/// with hidden template objects.
		/// </summary>
		protected GameObject[] mModels = new GameObject[Module.ValidSizes.Length];
		protected string mName;
		protected string mTooltip;
		protected int mFlags = 0;

		protected float mHeight = 1.0f;
		protected int mMaxUsers = 1;
		protected ResourceAmounts mCost;
		/// <summary>
		/// Base value before the size scaling applied in getConditionDecayTime.
		/// </summary>
		protected float mCondicionDecayTime;
		protected ResourceType mRepairResource = null;
		protected List<Vector2>[] mResourcePositions;
		protected ModuleType.Panel mRelatedPanel = ModuleType.Panel.Invalid;
		protected int mPrestige;

		protected float[] mRadioInterceptionChances;
		protected float[] mDisasterInterceptionChances;
		protected ModuleTypeRef mRequiredStructure;
		protected float mExteriorNavRadius = 0.0f;

		public enum LayoutType
		{
			Normal,
			Circular,
			Cross
		}

		public enum Panel
		{
			LandingPermissions,
			SecurityControls,
			ManufacturingLimits,
			Invalid
		}

		public string getName() { return mName; }
		public string getTooltip() { return mTooltip; }
		public Texture2D getIcon() { return mIcon; }

		/// <summary>
		/// Ensures templates are loaded, then returns an active copy of the cached template for
		/// this size index. The two error checks only log, so execution continues to Instantiate
		/// either way.
		/// </summary>
		public GameObject createModel(int sizeIndex)
		{
			loadPrefabs();

			if (sizeIndex < mMinSize)
			{
				Debug.LogError("Trying to create " + getName() + " of size " + sizeIndex + " and min is " + mMinSize);
			}

			GameObject model = null;
			if(mModels[sizeIndex] == null)
			{
				Debug.LogError("Model for " + GetType().Name + sizeIndex + " is NULL");
			}

			model = GameObject.Instantiate(mModels[sizeIndex]);
			model.name = "Module Model";
			model.SetActive(true);

			return model;
		}

		public virtual bool isExterior()
		{
			return mExterior;
		}

		/// <summary>
		/// Scales, rounds, then halves with integer division for each unmet condition. Example:
		/// 1000 at sizeFactor 1.5 gives 1500, then 750 with low light and FlagNeedsLight, then 375
		/// if low density and FlagNeedsWind also apply. Negative values, as in ModuleTypeMine, are
		/// halved the same way.
		/// </summary>
		public int getPowerGeneration(float sizeFactor, Planet.Quantity lightAmount, Planet.Quantity almosphereDensity)
		{
			int powerGeneration = Mathf.RoundToInt(mPowerGeneration * sizeFactor);
			if (lightAmount == Planet.Quantity.Low && hasFlag(FlagNeedsLight))
			{
				powerGeneration /= 2;
			}
			if (almosphereDensity == Planet.Quantity.Low && hasFlag(FlagNeedsWind))
			{
				powerGeneration /= 2;
			}

			return powerGeneration;
		}
		public int getWaterGeneration(float sizeFactor) { return Mathf.RoundToInt(mWaterGeneration * sizeFactor); }
		public int getOxygenGeneration(float sizeFactor) { return Mathf.RoundToInt(mOxygenGeneration * sizeFactor); }
		public int getPowerStorageCapacity(float sizeFactor) { return Mathf.RoundToInt(mPowerStorageCapacity * sizeFactor); }
		public int getWaterStorageCapacity(float sizeFactor) { return Mathf.RoundToInt(mWaterStorageCapacity * sizeFactor); }
		public bool isBaseType() { return mBaseType; }
		public int getMinSize() { return mMinSize; }
		/// <summary>
		/// Switches from mMaxSize to mExtraSize once the TechManager singleton reports
		/// mExtraSizeTech as acquired. Without such a tech the normal maximum always applies.
		/// </summary>
		public int getMaxSize() {
			
			// check if has extra size tech
			if (mExtraSizeTech != null) {

				//  return extra size if tech has been acquired.
				if (Singleton<TechManager>.getInstance().isAcquired(mExtraSizeTech)) {
					return mExtraSize;
				}
			}

			return mMaxSize;				 
		 }

		public int getExtraSize() { return mExtraSize; }

		public Tech getExtraSizeTech() { return mExtraSizeTech; }
		public int getDefaultSize() { return mMinSize; }
		/// <summary>
		/// A per-size table takes precedence when present; otherwise every size index shares
		/// mComponentTypes.
		/// </summary>
		public ComponentType[] getComponentTypes(int sizeIndex) {
			if (mComponentTypesSizes == null)
				return mComponentTypes;

			return mComponentTypesSizes[sizeIndex];
		}

		public ResourceAmounts getCost() { return mCost; }

		/// <summary>
		/// True if any bit of flag is set, so a combined mask tests for any of its flags.
		/// </summary>
		public bool hasFlag(int flag) { return (mFlags & flag) != 0; }

		public float getHeight() { return mHeight; }

		protected GameObject loadPrefab(int sizeIndex)
		{
			// Prefab numbers start at 1, so ModuleTypeMine at size index 1 loads
			// "Prefabs/Modules/PrefabMine2".
			string prefabName = "Prefabs/Modules/Prefab"+GetType().Name.Replace("ModuleType", string.Empty) + (sizeIndex + 1);
			GameObject original = ResourceUtil.loadPrefab(prefabName);
			GameObject prefab = GameObject.Instantiate(original);
			prefab.calculateSmoothMeshRecursive();
			if (prefab.GetComponent<Collider>() != null)
			{
				Debug.LogWarning(prefabName + " has collision in the root");
			}

			// All templates are grouped under one "ModuleTypes" object, which is created the first
			// time any type loads a prefab.
			GameObject modules = GameObject.Find("ModuleTypes");
			if (modules == null)
			{
				modules = new GameObject();
				modules.name = "ModuleTypes";
			}
			
			prefab.transform.SetParent(modules.transform, false);

			// Kept inactive so the template never shows in the scene; createModel activates its
			// copies.
			prefab.SetActive(false);

			return prefab;
		}

		protected void loadPrefabs()
		{
			// An empty mMinSize slot marks the models as not loaded yet. Every index from mMinSize
			// to mMaxSize is then loaded, plus mExtraSize when it exceeds mMaxSize.
			// ModuleTypeMine, with min and max both 1, loads only index 1.
			if (mModels[mMinSize] == null)
			{
				for (int i = mMinSize; i <= mMaxSize; i++)
				{
					mModels[i] = loadPrefab(i);
				}

				if (mExtraSize > mMaxSize) {
					mModels[mExtraSize] = loadPrefab(mExtraSize);
				}
			}
		}

		protected Texture2D loadIcon()
		{
			// Built from the lowercase form of the stripped class name, prefixed with
			// "Modules/icon_".
			string iconName = "Modules/icon_"+Util.camelCaseToLowercase(GetType().Name.Replace("ModuleType", string.Empty));
			return ResourceUtil.loadIconColor(iconName);
		}

		/// <summary>
		/// Smaller sizes decay more slowly: a base of 100 gives 150 at index 0, 125 at index 1 and
		/// 100 at any larger index.
		/// </summary>
		public float getConditionDecayTime(int sizeIndex)
		{
			float decayTime = mCondicionDecayTime;

			if (sizeIndex == 0)
				decayTime *= 1.5f;
			else if (sizeIndex == 1)
				decayTime *= 1.25f;

			return decayTime;
		}

		public ModuleType.LayoutType getLayoutType() { return mLayoutType; }

		public int getMaxUsers() { return mMaxUsers; }
		public ResourceType getRepairResource() { return mRepairResource; }

		/// <summary>
		/// A fixed mCost overrides the table. Otherwise metal equals the base cost, and interior
		/// modules add the same amount of bioplastic; an interior module at index 3 costs 7 metal
		/// and 7 bioplastic.
		/// </summary>
		public virtual ResourceAmounts calculateCost(int sizeIndex)
		{
			if (mCost != null)
			{
				return mCost;
			}

			ResourceAmounts res = new ResourceAmounts();
			int baseCost = mBaseCosts[sizeIndex];
			res.add(TypeList<ResourceType, ResourceTypeList>.find<Metal>(), baseCost);

			if (!isExterior())
			{
				res.add(TypeList<ResourceType, ResourceTypeList>.find<Bioplastic>(), baseCost);
			}

			return res;
		}

		/// <summary>
		/// A null table means the type has no resource positions for any size.
		/// </summary>
		public List<Vector2> getResourcePositions(int sizeIndex)
		{
			if (mResourcePositions == null)
			{
				return null;
			}
			return mResourcePositions[sizeIndex];
		}

		public int getPrestige()
		{
			return mPrestige;
		}

		/// <summary>
		/// Types without a chance table report zero at every size.
		/// </summary>
		public float getRadioInterceptionChance(int sizeIndex)
		{
			if (mRadioInterceptionChances == null)
			{
				return 0.0f;
			}
			return mRadioInterceptionChances[sizeIndex];
		}

		public float getDisasterInterceptionChance(int sizeIndex)
		{
			if (mDisasterInterceptionChances == null)
			{
				return 0f;
			}
			return mDisasterInterceptionChances[sizeIndex];
		}

		/// <summary>
		/// Mirrors one point into all four quadrants, so (1, 2) adds (1, 2), (1, -2), (-1, 2) and
		/// (-1, -2). A zero coordinate produces duplicate points.
		/// </summary>
		protected static void addQuadrantPositions(List<Vector2> positions, float x, float y)
		{
			positions.Add(new Vector2(x, y));
			positions.Add(new Vector2(x, -y));
			positions.Add(new Vector2(-x, y));
			positions.Add(new Vector2(-x, -y));
		}

		protected string loadName()
		{
			string textName = Util.camelCaseToLowercase(GetType().Name.Replace("ModuleType", string.Empty));
			
			// A missing key only logs a warning; StringList.get is still called with it.
			if (!StringList.exists(textName))
			{
				Debug.LogWarning("component string not found: "+textName);
			}

			return StringList.get(textName);
		}

		/// <summary>
		/// Returns empty when no tooltip string exists. The dead-end note goes on a new line, and
		/// Trim removes the trailing newline when no note is added.
		/// </summary>
		protected string loadTooltip()
		{
			string textName = "tooltip_"+Util.camelCaseToLowercase(GetType().Name.Replace("ModuleType", string.Empty));
			string tooltip = string.Empty;
			if (StringList.exists(textName))
			{
				tooltip = StringList.get(textName) + "\n";
				if (hasFlag(FlagDeadEnd))
				{
					tooltip += StringList.get("tooltip_dead_end");
				}
			}
			return tooltip.Trim();
		}

		public ModuleType getRequiredModuleType()
		{
			return mRequiredStructure.get();
		}

		public float getExteriorNavRadius()
		{
			return mExteriorNavRadius;
		}

		/// <summary>
		/// Must run after mFlags is set, because loadTooltip reads FlagDeadEnd; subclass
		/// constructors call it last.
		/// </summary>
		public void initStrings()
		{
			mName = loadName();
			mTooltip = loadTooltip();
		}

		public ModuleType.Panel getRelatedPanel()
		{
			return mRelatedPanel;
		}
	}

	public class ModuleTypeMine: ModuleType
	{
		/// <summary>
		/// Sets a negative power value, so this module draws power instead of producing it. It
		/// allows only size index 1, needs a solar panel first, and takes three users.
		/// </summary>
		public ModuleTypeMine()
		{
			mPowerGeneration = -3000;
			mIcon = loadIcon();


			mExterior = true;
			mMinSize = 1;
			mMaxSize = 1;
			mMaxUsers = 3;
			mFlags = ModuleType.FlagMine //!< Can mine resources
				| ModuleType.FlagDome
				| ModuleType.FlagNoFoundations
				| ModuleType.FlagPriorityControls;

			mRequiredStructure.set<ModuleTypeSolarPanel>();
			// The exterior navigation radius is half the size value stored at
			// Module.ValidSizes[2].
			mExteriorNavRadius = Module.ValidSizes[2] * 0.5f;

			initStrings();
		}
	}
}
