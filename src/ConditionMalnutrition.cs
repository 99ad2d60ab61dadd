/*
 * Requires treatment and lowers the health cap from 1 to 0.666.
 */
namespace Planetbase
{
	// Malnourishment condition.
	public class ConditionMalnutrition : ConditionType
	{
		public ConditionMalnutrition()
		{
			mFlags = FlagRequiresTratment;
			mHealthCap = 0.666f;
		}
	}
}
