namespace Planetbase
{
	/*! Combat wounds come from fighting. */
	public class ConditionCombatWounds : ConditionType
	{
		public ConditionCombatWounds()
		{
			mFlags = 6;
			mHealthDecayTime = 900f;
		}
	}
}
