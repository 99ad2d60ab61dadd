/*
 * Passes when at least six driller robots exist and at least two mines are operational, both
 * looked up by type.
 */
namespace Planetbase
{
	public class AchievementCyberMiner : Achievement
	{
		public override bool check()
		{
			return Character.getCountOfSpecialization(TypeList<Specialization, SpecializationList>.find<Driller>()) >= 6 && Module.getOperationalCountOfType(TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeMine>()) >= 2;
		}
	}
} // Planetbase
