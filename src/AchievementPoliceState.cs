/*
 * Counts armed guards (the SolarFlaring name stands for the armed status flag), but only once at
 * least 20 guards exist; met when 20 or more of them are armed.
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
			int num = 0;
			List<Character> list = Character.getSpecializationCharacters(TypeList<Specialization, SpecializationList>.find<Guard>());
			if (list != null && list.Count >= 20)
			{
				for (int i = 0; i < list.Count; i++)
				{
					if (list[i].hasStatusFlag(CharacterState.StatusFlag.SolarFlaring))
					{
						num++;
					}
				}
			}
			return num >= 20;
		}
	}
}
