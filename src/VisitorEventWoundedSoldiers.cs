/*
 * Defines the one visitor event here with the military ship type: its guests arrive with combat
 * wounds and their health decayed by 0.3 to 0.6, worth 100 coins and 10 prestige.
 */
using UnityEngine;

namespace Planetbase
{
	// Soldiers wounded in combat, brought by a military ship to heal.
	public class VisitorEventWoundedSoldiers : VisitorEventType
	{
		public VisitorEventWoundedSoldiers()
		{
			this.mShipType = VisitorShipType.Military;
			this.mConditionIcons = new Texture2D[] { TypeList<ConditionType, ConditionTypeList>.find<ConditionCombatWounds>().getIcon() };
			this.mPrestigeReward = 10;
			this.mCoinsReward = 100;
		}

		public override void setStatus(Guest visitor)
		{
			visitor.setCondition(TypeList<ConditionType, ConditionTypeList>.find<ConditionCombatWounds>());
			visitor.decayIndicator(CharacterIndicator.Health, Random.Range(0.3f, 0.6f));
		}
	}
}
