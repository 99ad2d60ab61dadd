using UnityEngine;

namespace Planetbase
{
	// Fugitives on the run, hungry and worn out, who pay little but add to the prestige.
	public class VisitorEventFugitives : VisitorEventType
	{
		public VisitorEventFugitives()
		{
			this.mShipType = VisitorShipType.Civilian;
			this.mConditionIcons = new Texture2D[] { ResourceList.StaticIcons.Food, ResourceList.StaticIcons.Sleep };
			this.mPrestigeReward = 15;
			this.mCoinsReward = 0;
		}

		public override void setStatus(Guest visitor)
		{
			visitor.decayIndicator(CharacterIndicator.Nutrition, Random.Range(0.4f, 0.7f));
			visitor.decayIndicator(CharacterIndicator.Sleep, Random.Range(0.4f, 0.7f));
		}
	}
}
