/*
 * Cabin module type with power generation -1000, sizes 0 to 1, a bed as its only component type,
 * and the dorm as required structure.
 */
namespace Planetbase
{
    public class ModuleTypeCabin : ModuleType
    {
        public ModuleTypeCabin()
        {
            mIcon = loadIcon();

            mPowerGeneration = -1000;

            mMinSize = 0;
            mMaxSize = 1;

            mComponentTypes = new ComponentType[]
            {
                TypeList<ComponentType, ComponentTypeList>.find<Bed>(),
            };

            mFlags = 33808;

            mRequiredStructure.set<ModuleTypeDorm>();

            initStrings();
        }
    }
}
