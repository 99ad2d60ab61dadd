using UnityEngine;

namespace Planetbase
{
	// Miners hurt in a mining accident, who need a sick bay to heal.
	public class VisitorEventInjuredMiners : VisitorEventType
	{
		public VisitorEventInjuredMiners()
		{
			this.mShipType = VisitorShipType.Civilian;
			this.mConditionIcons = new Texture2D[] { TypeList<ConditionType, ConditionTypeList>.find<ConditionTraumaInjuries>().getIcon() };
			this.mPrestigeReward = 5;
			this.mCoinsReward = 150;
		}

		public override void setStatus(Guest visitor)
		{
			visitor.setCondition(TypeList<ConditionType, ConditionTypeList>.find<ConditionTraumaInjuries>());
			visitor.decayIndicator(CharacterIndicator.Health, Random.Range(0.3f, 0.6f));
		}
	}
}
