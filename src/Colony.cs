/*
 * Keeps the colony's name, its map coordinates and its total game time. Once per real second it
 * refreshes welfare, prestige, the disaster interception chance and the low-food flag from the
 * characters, modules and resources. Game time grows with the scaled step. The refresh timer uses
 * the unscaled step, so it keeps to real seconds at any game speed. Only the name, the
 * coordinates, the game time and the rewarded prestige are saved; the derived values are
 * recomputed on a later refresh.
 */
using System.Xml;

namespace Planetbase
{
	// The player's base: its name and location, game time, welfare and prestige, and its chance to intercept disasters.
	public class Colony : Singleton<Colony>
	{
		private const float IndicatorUpdateTime = 1.0f;		// Unscaled seconds between indicator updates
		private const float MaxPrestige = 400.0f;

		private string mName = string.Empty;
		private int mLatitude;
		private int mLongitude;
		/// <summary>
		/// A double keeps small time steps adding up precisely over long games.
		/// </summary>
		private double mGameTime;
		private Indicator mWelfareIndicator;
		private Indicator mPrestigeIndicator;
		private float mDisasterInterceptionChance;
		private bool mLowOnFood;
		private int mRewardedPrestige;		// Prestige given by visitor events, on top of the structures'
		/// <summary>
		/// Starts at 0, so the first update refreshes the indicators at once.
		/// </summary>
		private float mTimeToIndicatorUpdate;

		public Colony()
		{
			mWelfareIndicator = new Indicator(StringList.get("welfare"), ResourceList.getInstance().Icons.Welfare);
			mPrestigeIndicator = new Indicator(StringList.get("prestige"), ResourceList.getInstance().Icons.Prestige, IndicatorType.Normal, 0.0f, MaxPrestige);
		}

		public void update(float timeStep, float unscaledTimeStep)
		{
			mGameTime += timeStep;

			mTimeToIndicatorUpdate -= unscaledTimeStep;
			if (mTimeToIndicatorUpdate <= 0.0f)
			{
				// The timer is reset to a full second rather than adding to the overshoot, so a
				// long frame delays the next refresh.
				mTimeToIndicatorUpdate = IndicatorUpdateTime;

				// Welfare is the share of characters doing fine, prestige comes from the structures and rewards
				mWelfareIndicator.setValue(Character.calculateOverallStatus());
				// For example, structures worth 120 plus 30 rewarded prestige show as 150.
				mPrestigeIndicator.setValue(Module.calculateTotalPrestige() + mRewardedPrestige);
				mDisasterInterceptionChance = Module.calculateDisasterInterceptionChance();

				// Low on food: fewer meals than colonists
				mLowOnFood = Resource.getTotalAmounts().getAmount(ResourceTypeList.MealInstance) < getColonistCount();
			}
		}

		public string getName()
		{
			return mName;
		}

		public void setName(string name)
		{
			mName = name;
		}

		public bool isValidName()
		{
			// A null name is invalid, and so is one of only whitespace.
			return mName != null && mName.Trim().Length > 0;
		}

		public int getLatitude()
		{
			return mLatitude;
		}

		public void setLatitude(int latitude)
		{
			mLatitude = latitude;
		}

		public int getLongitude()
		{
			return mLongitude;
		}

		public void setLongitude(int longitude)
		{
			mLongitude = longitude;
		}

		public double getGameTime()
		{
			return mGameTime;
		}

		public int getColonistCount()
		{
			return Character.getCountOfType<Colonist>();
		}

		public Indicator getWelfareIndicator()
		{
			return mWelfareIndicator;
		}

		public Indicator getPrestigeIndicator()
		{
			return mPrestigeIndicator;
		}

		public float getDisasterInterceptionChance()
		{
			return mDisasterInterceptionChance;
		}

		public void addPrestige(int prestige)
		{
			// Rewards add up and are saved. They appear in the prestige indicator only at the next
			// refresh.
			mRewardedPrestige += prestige;
		}

		public bool isLowOnFood()
		{
			return mLowOnFood;
		}

		public void serialize(XmlNode rootNode, string name)
		{
			XmlNode node = Serialization.createNode(rootNode, name, null);
			Serialization.serializeString(node, "name", mName);
			Serialization.serializeInt(node, "latitude", mLatitude);
			Serialization.serializeInt(node, "longitude", mLongitude);
			Serialization.serializeDouble(node, "game-time", mGameTime);
			Serialization.serializeInt(node, "rewarded-prestige", mRewardedPrestige);
		}

		/// <summary>
		/// The derived indicators are not read here; update rebuilds them.
		/// </summary>
		public void deserialize(XmlNode node)
		{
			mName = Serialization.deserializeString(node["name"]);
			mLatitude = Serialization.deserializeInt(node["latitude"]);
			mLongitude = Serialization.deserializeInt(node["longitude"]);
			mGameTime = Serialization.deserializeDouble(node["game-time"]);
			mRewardedPrestige = Serialization.deserializeInt(node["rewarded-prestige"]);
		}
	}
}
