/*
 * Defines the control centre building as a base module sized 1 to 2. It needs an oxygen generator,
 * holds security, radio, telescope and armory components, and opens the security controls panel.
 */
namespace Planetbase
{
	/**
	 * Control center provides a base for colony.
	 */
	public class ModuleTypeControlCenter : ModuleType
	{
		public ModuleTypeControlCenter()
		{
			mIcon = loadIcon();

			// A negative power generation value is set for this module.
			mPowerGeneration = -1000;
			mBaseType = true;
			mFlags = 1050672;
			mMinSize = 1;
			mMaxSize = 2;
			mComponentTypes = new ComponentType[]{TypeList<ComponentType, ComponentTypeList>.find<SecurityConsole>(), TypeList<ComponentType, ComponentTypeList>.find<RadioConsole>(), TypeList<ComponentType, ComponentTypeList>.find<TelescopeConsole>(), TypeList<ComponentType, ComponentTypeList>.find<Armory>()};
			mRequiredStructure.set<ModuleTypeOxygenGenerator>();

			// initStrings() runs after the type fields above have been set.
			initStrings();

			mRelatedPanel = Panel.SecurityControls;
		}
	}
}
