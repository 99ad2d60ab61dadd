/*
 * Registers every module type. The build menus list the interior and the exterior types in this
 * order, so each group starts with the structures the others require.
 */
namespace Planetbase
{
	public class ModuleTypeList : TypeList<ModuleType, ModuleTypeList>
	{
		public ModuleTypeList()
		{
			// Interior.
			add(new ModuleTypeOxygenGenerator());
			add(new ModuleTypeAirlock());
			add(new ModuleTypeStorage());
			add(new ModuleTypeDorm());
			add(new ModuleTypeCabin());
			add(new ModuleTypeCanteen());
			add(new ModuleTypeBioDome());
			add(new ModuleTypeProcessingPlant());
			add(new ModuleTypeFactory());
			add(new ModuleTypeSickBay());
			add(new ModuleTypeLab());
			add(new ModuleTypeBar());
			add(new ModuleTypeRoboticsFacility());
			add(new ModuleTypeMultiDome());
			add(new ModuleTypeControlCenter());

			// Exterior.
			add(new ModuleTypeSolarPanel());
			add(new ModuleTypeWindTurbine());
			add(new ModuleTypePowerCollector());
			add(new ModuleTypeWaterExtractor());
			add(new ModuleTypeWaterTank());
			add(new ModuleTypeMine());
			add(new ModuleTypeLandingPad());
			add(new ModuleTypeStarport());
			add(new ModuleTypeRadioAntenna());
			add(new ModuleTypeTelescope());
			add(new ModuleTypeAntiMeteorLaser());
			add(new ModuleTypeSignpost());
			add(new ModuleTypeMonolith());
		}
	}
}
