/*
 * Defines a civilian visitor event whose guests arrive with the radiation condition and their
 * health decayed, worth 200 coins and 5 prestige; Random here is Unity's, from this using.
 */
using UnityEngine;

namespace Planetbase
{
	// Workers contaminated by radiation, who need treatment.
	public class VisitorEventIrradiatedWorkers : VisitorEventType
	{
		public VisitorEventIrradiatedWorkers()
		{
			this.mShipType = VisitorShipType.Civilian;
			this.mConditionIcons = new Texture2D[] { TypeList<ConditionType, ConditionTypeList>.find<ConditionRadiation>().getIcon() };
			this.mPrestigeReward = 5;
			this.mCoinsReward = 200;
		}

		public override void setStatus(Guest visitor)
		{
			visitor.setCondition(TypeList<ConditionType, ConditionTypeList>.find<ConditionRadiation>());
			// The amount is drawn between 0.2 and 0.4, a smaller range than the injury events' 0.3
			// to 0.6.
			visitor.decayIndicator(CharacterIndicator.Health, Random.Range(0.2f, 0.4f));
		}
	}
}
