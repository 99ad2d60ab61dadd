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
			int num = Character.getCountOfType<Colonist>();
			int num2 = Character.getCountOfType<Bot>();
			return num >= 100 && num2 * 3 > num;
		}
	}
}
