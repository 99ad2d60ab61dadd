/*
 * Subclasses fill the protected fields in their constructors. Every lookup by name uses the
 * runtime class name: the prefab path, the terrain texture folder, the string ids and the class
 * letter. The definition prefab is loaded on first use and then cached. Display strings are built
 * from string-list keys formed from lower-cased enum names.
 */
using UnityEngine;

namespace Planetbase
{
	// A planet the player can settle: its conditions, starting kit and difficulty. The visuals come from a PlanetDefinition prefab.
	public abstract class Planet
	{
		/// <summary>
		/// Names are lower-cased into string keys such as "quantity_medium", so renaming a value
		/// changes the key looked up.
		/// </summary>
		public enum Quantity
		{
			None,
			Low,
			Medium,
			High
		}

		// Terrain splat layers, in the order of TerrainGenerator's texture indices.
		public enum TerrainTexture
		{
			/// <summary>
			/// Names are part of the texture file names built by getTerrainTexturePath.
			/// </summary>
			Flat1,
			Flat2,
			Slope,
			Foundations
		}

		protected Quantity mAtmosphereDensity;
		protected Quantity mLightAmount;
		protected Quantity mSandstormRisk;
		protected Quantity mSolarFlareRisk;
		protected DisasterRisk mMeteorRisk;
		protected Quantity mDifficulty;
		protected int mMilestonesToUnlock;
		protected int mStartingHumans;
		protected float mIntruderMinPrestige;		// Prestige ratio above which intruders start coming
		protected int mExtraIntruders;
		protected int mInitialMusicTrack;

		// Starting resources, dropped by the colony ship
		protected int mStartingMeals;
		protected int mStartingBioplastic;
		protected int mStartingMetal;
		protected int mStartingSpares;
		protected int mStartingMedicalSupplies;

		private PlanetDefinition mDefinition;

		public PlanetDefinition getDefinition()
		{
			if (mDefinition == null)
			{
				// Example: PlanetClassD loads "Prefabs/Planets/PrefabPlanetClassD". The result is
				// kept, so the prefab is loaded once per instance.
				mDefinition = ResourceUtil.loadPrefab("Prefabs/Planets/Prefab" + GetType().Name).GetComponent<PlanetDefinition>();
			}
			return mDefinition;
		}

		public GameObject getPrefab()
		{
			return getDefinition().Prefab;
		}

		public GameObject[] getBackdrops()
		{
			return getDefinition().Backdrops;
		}

		public bool isAvailable()
		{
			// Availability comes from the prefab's Locked flag.
			return !getDefinition().Locked;
		}

		public Texture2D loadTexture(TerrainTexture texture)
		{
			return ResourceUtil.load<Texture2D>(getTerrainTexturePath(texture));
		}

		public Texture2D loadNormalMap(TerrainTexture texture)
		{
			// Example: Slope on PlanetClassD gives
			// "Textures/Terrain/PlanetClassD/TerrainSlopeNormal".
			return ResourceUtil.load<Texture2D>(getTerrainTexturePath(texture) + "Normal");
		}

		private string getTerrainTexturePath(TerrainTexture texture)
		{
			// The enum is concatenated by name, so Flat1 becomes "TerrainFlat1".
			return "Textures/Terrain/" + GetType().Name + "/Terrain" + texture;
		}

		// Class letter, e.g. "D" for PlanetClassD.
		public string getLetter()
		{
			return GetType().Name.Substring(GetType().Name.Length - 1);
		}

		public string getName()
		{
			return StringList.get(getStringId());
		}

		public string getDescription()
		{
			return StringList.get(getStringId() + "_description");
		}

		public string getDifficultyString()
		{
			// Example: Medium gives the key "difficulty_medium".
			return StringList.get("difficulty_" + mDifficulty.ToString().ToLower());
		}

		public string getCharacteristicsString()
		{
			// Five lines separated by newlines, with no trailing newline. Meteor risk is a
			// DisasterRisk but uses the same "quantity_" key prefix.
			return StringList.get("atmosphere") + ": " + quantityToString(mAtmosphereDensity) + "\n" +
				StringList.get("sunlight") + ": " + quantityToString(mLightAmount) + "\n" +
				StringList.get("sandstorm_risk") + ": " + quantityToString(mSandstormRisk) + "\n" +
				StringList.get("solar_flare_risk") + ": " + quantityToString(mSolarFlareRisk) + "\n" +
				StringList.get("meteor_risk") + ": " + StringList.get("quantity_" + mMeteorRisk.ToString().ToLower());
		}

		private string quantityToString(Quantity quantity)
		{
			return StringList.get("quantity_" + quantity.ToString().ToLower());
		}

		private string getStringId()
		{
			// Base key for getName, and with "_description" appended, for getDescription.
			return Util.camelCaseToLowercase(GetType().Name);
		}

		public Quantity getAtmosphereDensity()
		{
			return mAtmosphereDensity;
		}

		public Quantity getLightAmount()
		{
			return mLightAmount;
		}

		public Quantity getSandstormRisk()
		{
			return mSandstormRisk;
		}

		public Quantity getSolarFlareRisk()
		{
			return mSolarFlareRisk;
		}

		public DisasterRisk getMeteorRisk()
		{
			return mMeteorRisk;
		}

		public int getMilestonesToUnlock()
		{
			return mMilestonesToUnlock;
		}

		public int getStartingHumans()
		{
			return mStartingHumans;
		}

		public float getIntruderMinPrestige()
		{
			return mIntruderMinPrestige;
		}

		public int getExtraIntruders()
		{
			return mExtraIntruders;
		}

		public int getInitialMusicTrack()
		{
			return mInitialMusicTrack;
		}

		// A new list every time, callers may add to it.
		public ResourceAmounts getStartingResources()
		{
			// Types are added in a fixed order: meals, bioplastic, metal, spares, medical
			// supplies. Each one is passed to add even when its amount is zero.
			ResourceAmounts resources = new ResourceAmounts();
			resources.add(TypeList<ResourceType, ResourceTypeList>.find<Meal>(), mStartingMeals);
			resources.add(TypeList<ResourceType, ResourceTypeList>.find<Bioplastic>(), mStartingBioplastic);
			resources.add(TypeList<ResourceType, ResourceTypeList>.find<Metal>(), mStartingMetal);
			resources.add(TypeList<ResourceType, ResourceTypeList>.find<Spares>(), mStartingSpares);
			resources.add(TypeList<ResourceType, ResourceTypeList>.find<MedicalSupplies>(), mStartingMedicalSupplies);
			return resources;
		}
	}
}
