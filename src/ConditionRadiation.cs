/*
 * Requires treatment; health decay time 300, min time 180, max time 480.
 */
namespace Planetbase
{
	// Radioactive contamination.
	public class ConditionRadiation : ConditionType
	{
		public ConditionRadiation()
		{
			mFlags = FlagRequiresTratment;
			mHealthDecayTime = 5.0f * 60;
			mMinTime = 3.0f * 60;
			mMaxTime = 8.0f * 60;
		}
	}
}
