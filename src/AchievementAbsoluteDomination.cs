/*
 * Completes when the profile's total of completed milestones reaches milestone count times planet
 * count, here 10 × 3 = 30.
 */
namespace Planetbase
{
	public class AchievementAbsoluteDomination : Achievement
	{
		public AchievementAbsoluteDomination()
		{
			// empty
		}
		
		public override bool check()
		{
			return Profile.getInstance().getTotalMilestoneCount() >= (global::Planetbase.MilestoneList.getCount() * global::Planetbase.PlanetList.getCount());
		}
	}
}
