/*
 * Robotics facility module type with bot auto-repair and bot workshop components, power generation
 * -3000, sizes 1 to 2, cross layout and the factory as required structure. The manufacturing
 * limits panel is set after initStrings.
 */
namespace Planetbase
{
    public class ModuleTypeRoboticsFacility : ModuleType
    {
        public ModuleTypeRoboticsFacility()
        {
            mComponentTypes = new ComponentType[]
            {
                TypeList<ComponentType, ComponentTypeList>.find<BotAutoRepair>(),
                TypeList<ComponentType, ComponentTypeList>.find<BotWorkshop>(),
            };

            mIcon = loadIcon();

            mPowerGeneration = -3000;

            mMinSize = 1;
            mMaxSize = 2;

            mFlags = 1058864;

            mLayoutType = LayoutType.Cross;

            mRequiredStructure.set<ModuleTypeFactory>();

            initStrings();

            mRelatedPanel = Panel.ManufacturingLimits;
        }
    }
}
