/*
 * Defines a civilian visitor event whose guests arrive with trauma injuries and with health and
 * oxygen decayed, worth 150 coins and 10 prestige.
 */
using UnityEngine;

namespace Planetbase
{
	// Victims of an accident in space, injured and short of oxygen.
	public class VisitorEventSpatialAccidentVictims : VisitorEventType
	{
		public VisitorEventSpatialAccidentVictims()
		{
			this.mShipType = VisitorShipType.Civilian;
			// There is one icon for each effect that setStatus applies: the injury condition and
			// the oxygen loss.
			this.mConditionIcons = new Texture2D[] { TypeList<ConditionType, ConditionTypeList>.find<ConditionTraumaInjuries>().getIcon(), ResourceList.StaticIcons.Oxygen };
			this.mPrestigeReward = 10;
			this.mCoinsReward = 150;
		}

		public override void setStatus(Guest visitor)
		{
			visitor.setCondition(TypeList<ConditionType, ConditionTypeList>.find<ConditionTraumaInjuries>());
			visitor.decayIndicator(CharacterIndicator.Health, Random.Range(0.3f, 0.6f));
			visitor.decayIndicator(CharacterIndicator.Oxygen, Random.Range(0.2f, 0.4f));
		}
	}
}
