/*
 * Completes only when the player profile records the Megalomania milestone on every planet in
 * PlanetList.
 */
namespace Planetbase
{
	public class AchievementHyperMegalomaniac : Achievement
	{
		public AchievementHyperMegalomaniac()
		{
			// empty
		}
		
		public override bool check()
		{
			Profile profile = Profile.getInstance();
			Milestone megalomaniaMilestone = global::Planetbase.MilestoneList.find<MilestoneMegalomania>();
			// A single planet without the milestone fails the check; with zero planets the loop
			// never runs and the check passes.
			for(int planetIndex = 0;planetIndex < global::Planetbase.PlanetList.getCount(); ++planetIndex)
			{
				if(!profile.isMilestoneCompleted(planetIndex, megalomaniaMilestone))
				{
					return false;
				}
			}
			
			return true;
		}
	}
}
