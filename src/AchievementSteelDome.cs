/*
 * Unlocks when at least three operational anti-meteor lasers, three operational telescopes and
 * three operational telescope consoles exist at the same time.
 */
namespace Planetbase
{
	public class AchievementSteelDome : Achievement
	{
		public AchievementSteelDome()
		{
			return;
		}

		
		public override bool check()
		{
			return Module.getOperationalCountOfType(TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeAntiMeteorLaser>()) >= 3 && Module.getOperationalCountOfType(TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeTelescope>()) >= 3 && ConstructionComponent.getOperationalCountOfType(TypeList<ComponentType, ComponentTypeList>.find<TelescopeConsole>()) >= 3;
		}
	}
}
