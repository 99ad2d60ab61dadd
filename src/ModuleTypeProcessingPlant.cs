/*
 * Processing plant module type with bioplastic and metal processor components, power generation
 * -1000, sizes 1 to 2, cross layout, and the oxygen generator as required structure.
 */
namespace Planetbase
{
    public class ModuleTypeProcessingPlant : ModuleType
    {
        public ModuleTypeProcessingPlant()
        {
            mComponentTypes = new ComponentType[]
            {
                TypeList<ComponentType, ComponentTypeList>.find<BioplasticProcessor>(),
                TypeList<ComponentType, ComponentTypeList>.find<MetalProcessor>(),
            };

            mIcon = loadIcon();

            mPowerGeneration = -1000;

            mMinSize = 1;
            mMaxSize = 2;

            mFlags = 1058864;

            mLayoutType = LayoutType.Cross;

            mRequiredStructure.set<ModuleTypeOxygenGenerator>();

            initStrings();
        }
    }
}
