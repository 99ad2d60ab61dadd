/*
 * Registers the ten milestones in a fixed order; every planet shares this list, and
 * AchievementAbsoluteDomination multiplies its count by the planet count.
 */
using UnityEngine;

namespace Planetbase
{
	public class MilestoneList : TypeList<Milestone, MilestoneList>
	{
		public MilestoneList()
		{
			add(new MilestoneSurvival());
			add(new MilestoneSelfSufficiency());
			add(new MilestoneExpansion());
			add(new MilestoneStanding());
			add(new MilestoneCentury());
			add(new MilestoneRobotization());
			add(new MilestonePowerMonger());
			add(new MilestoneMegalomania());
			add(new MilestoneTechnocracy());
			add(new MilestoneConsolidation());
		}
	}
}
