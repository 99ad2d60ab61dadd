/*
 * Unlocks once at least 100 colonists exist and bots outnumber a third of them, e.g. 34 bots for
 * 100 colonists.
 */
using UnityEngine;

namespace Planetbase
{
	public class AchievementRoboColony : Achievement
	{
		public AchievementRoboColony()
		{
			return;
		}

		
		public override bool check()
		{
			int colonists = Character.getCountOfType<Colonist>();
			int bots = Character.getCountOfType<Bot>();
			return colonists >= 100 && bots * 3 > colonists;
		}
	}
}
