/*
 * Milestone that requires three component types (bioplastic processor, metal processor and meal
 * maker) and two module types (mine and bio dome). Each is looked up by class from the shared type
 * lists when the milestone is constructed.
 */
namespace Planetbase
{
    public class MilestoneSelfSufficiency : Milestone
    {
        public MilestoneSelfSufficiency()
        {
            mRequiredComponents = new ComponentType[]
            {
                TypeList<ComponentType, ComponentTypeList>.find<BioplasticProcessor>(),
                TypeList<ComponentType, ComponentTypeList>.find<MetalProcessor>(),
                TypeList<ComponentType, ComponentTypeList>.find<MealMaker>(),
            };

            mRequiredModules = new ModuleType[]
            {
                TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeMine>(),
                TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeBioDome>(),
            };
        }
    }
}
