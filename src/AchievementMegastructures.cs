/*
 * Met when Module.isModuleTypeBuilt reports solar panel, storage and bio dome types each built at
 * size 4, the extra size all three types set.
 */
namespace Planetbase
{
	public class AchievementMegastructures : Achievement
	{
		public AchievementMegastructures()
		{
		}

		public override bool check()
		{
			return Module.isModuleTypeBuilt(TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeSolarPanel>(), 4) && Module.isModuleTypeBuilt(TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeStorage>(), 4) && Module.isModuleTypeBuilt(TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeBioDome>(), 4);
		}
	}
}
