/*
 * Counts armed guards, but only once at least 20 guards exist; met when 20 or more of them are
 * armed.
 */
using System.Collections.Generic;

namespace Planetbase
{
	public class AchievementPoliceState : Achievement
	{
		public AchievementPoliceState()
		{
		}

		public override bool check()
		{
			int armed = 0;
			List<Character> list = Character.getSpecializationCharacters(TypeList<Specialization, SpecializationList>.find<Guard>());
			if (list != null && list.Count >= 20)
			{
				for (int i = 0; i < list.Count; i++)
				{
					if (list[i].hasStatusFlag(Character.StatusFlagArmed))
					{
						armed++;
					}
				}
			}
			return armed >= 20;
		}
	}
}
