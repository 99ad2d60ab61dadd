/*
 * Unlocks once five or more telescope modules are operational at the same time.
 */
namespace Planetbase
{
	public class AchievementStargazer : Achievement
	{
		public AchievementStargazer()
		{
			return;
		}

		
		public override bool check()
		{
			return Module.getOperationalCountOfType(TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeTelescope>()) >= 5;
		}
	}
}
