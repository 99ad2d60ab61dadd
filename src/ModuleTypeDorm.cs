/*
 * Dorm module type with power generation -1000, sizes 1 to 2, normal layout, bunk as its only
 * component type, and the oxygen generator as required structure.
 */
namespace Planetbase
{
    public class ModuleTypeDorm : ModuleType
    {
        public ModuleTypeDorm()
        {
            mIcon = loadIcon();

            mPowerGeneration = -1000;

            mMinSize = 1;
            mMaxSize = 2;

            mComponentTypes = new ComponentType[]
            {
                TypeList<ComponentType, ComponentTypeList>.find<Bunk>(),
            };

            mFlags = 33808;

            mLayoutType = LayoutType.Normal;

            mRequiredStructure.set<ModuleTypeOxygenGenerator>();

            initStrings();
        }
    }
}
