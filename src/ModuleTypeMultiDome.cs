/*
 * Multi-dome module type marked as a base type, with power generation -1000, sizes 0 to 2, a cross
 * layout and the oxygen generator as required structure. Unlike the module types with a single
 * component list, it gives its component types as a list of lists.
 */
namespace Planetbase
{
    public class ModuleTypeMultiDome : ModuleType
    {
        public ModuleTypeMultiDome()
        {
            mIcon = loadIcon();

            mPowerGeneration = -1000;

            mBaseType = true;
            // Three lists, as many as the sizes 0 to 2 allowed below. The first holds bench,
            // exercise bar, drinking fountain and decorative plant. The second and third are
            // identical and add treadmill and video screen. Each type is looked up by class from
            // the component type list.
            mComponentTypesSizes = new ComponentType[][]
            {
                new ComponentType[]
                {
                    TypeList<ComponentType, ComponentTypeList>.find<Bench>(),
                    TypeList<ComponentType, ComponentTypeList>.find<ExerciseBar>(),
                    TypeList<ComponentType, ComponentTypeList>.find<DrinkingFountain>(),
                    TypeList<ComponentType, ComponentTypeList>.find<DecorativePlant>(),
                },
                new ComponentType[]
                {
                    TypeList<ComponentType, ComponentTypeList>.find<Bench>(),
                    TypeList<ComponentType, ComponentTypeList>.find<Treadmill>(),
                    TypeList<ComponentType, ComponentTypeList>.find<ExerciseBar>(),
                    TypeList<ComponentType, ComponentTypeList>.find<DrinkingFountain>(),
                    TypeList<ComponentType, ComponentTypeList>.find<VideoScreen>(),
                    TypeList<ComponentType, ComponentTypeList>.find<DecorativePlant>(),
                },
                new ComponentType[]
                {
                    TypeList<ComponentType, ComponentTypeList>.find<Bench>(),
                    TypeList<ComponentType, ComponentTypeList>.find<Treadmill>(),
                    TypeList<ComponentType, ComponentTypeList>.find<ExerciseBar>(),
                    TypeList<ComponentType, ComponentTypeList>.find<DrinkingFountain>(),
                    TypeList<ComponentType, ComponentTypeList>.find<VideoScreen>(),
                    TypeList<ComponentType, ComponentTypeList>.find<DecorativePlant>(),
                },
            };

            mFlags = 10288;

            mMinSize = 0;
            mMaxSize = 2;

            mLayoutType = LayoutType.Cross;

            mRequiredStructure.set<ModuleTypeOxygenGenerator>();

            initStrings();
        }
    }
}
