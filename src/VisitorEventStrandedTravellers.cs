/*
 * Defines a civilian visitor event whose guests arrive with nutrition and hydration decayed and no
 * condition set, worth 100 coins and 5 prestige.
 */
using UnityEngine;

namespace Planetbase
{
	// Travellers stranded without supplies, hungry and thirsty.
	public class VisitorEventStrandedTravellers : VisitorEventType
	{
		public VisitorEventStrandedTravellers()
		{
			this.mShipType = VisitorShipType.Civilian;
			this.mConditionIcons = new Texture2D[] { ResourceList.StaticIcons.Food, ResourceList.StaticIcons.Water };
			this.mPrestigeReward = 5;
			this.mCoinsReward = 100;
		}

		public override void setStatus(Guest visitor)
		{
			// Each indicator gets its own random draw between 0.4 and 0.7.
			visitor.decayIndicator(CharacterIndicator.Nutrition, Random.Range(0.4f, 0.7f));
			visitor.decayIndicator(CharacterIndicator.Hydration, Random.Range(0.4f, 0.7f));
		}
	}
}
