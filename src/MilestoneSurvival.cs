/*
 * Milestone whose constructor sets the survive-one-day flag as its requirement.
 */
namespace Planetbase
{
	public class MilestoneSurvival : Milestone
	{
		public MilestoneSurvival()
		{
			mFlags = FlagSurviveOneDay;
		}
	}
}
