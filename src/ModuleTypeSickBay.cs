/*
 * Sick bay module type with power generation -1000, sizes 0 to 1, normal layout, a sick bay bed as
 * its only component type, and the oxygen generator as required structure.
 */
namespace Planetbase
{
    public class ModuleTypeSickBay : ModuleType
    {
        public ModuleTypeSickBay()
        {
            mIcon = loadIcon();

            mPowerGeneration = -1000;

            mMinSize = 0;
            mMaxSize = 1;

            mLayoutType = LayoutType.Normal;

            mComponentTypes = new ComponentType[]
            {
                TypeList<ComponentType, ComponentTypeList>.find<SickBayBed>(),
            };

            mFlags = 1072;

            mRequiredStructure.set<ModuleTypeOxygenGenerator>();

            initStrings();
        }
    }
}
