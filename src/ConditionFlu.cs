/*
 * Configures flu as a low-severity contagious condition with minimum and maximum times of 240 and
 * 360.
 */
namespace Planetbase
{
	/*! Flu deteriorates health gradually. */
	public class ConditionFlu : ConditionType
	{
		public ConditionFlu()
		{
			mSeverity = Sign.Severity.Low;
			mFlags = FlagContagious;
			mHealthDecayTime = 600f;
			mMinTime = 240f;
			mMaxTime = 360f;
		}
	}
}
