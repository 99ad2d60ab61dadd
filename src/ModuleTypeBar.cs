/*
 * Bar module type with power generation -1000, sizes 1 to 2 and a cross layout. It has five
 * component types looked up by class and requires the canteen.
 */
namespace Planetbase
{
    public class ModuleTypeBar : ModuleType
    {
        public ModuleTypeBar()
        {
            mIcon = loadIcon();

            mPowerGeneration = -1000;

            mMinSize = 1;
            mMaxSize = 2;

            mComponentTypes = new ComponentType[]
            {
                TypeList<ComponentType, ComponentTypeList>.find<DrinksMachine>(),
                TypeList<ComponentType, ComponentTypeList>.find<BarTable>(),
                TypeList<ComponentType, ComponentTypeList>.find<BarTableNoChairs>(),
                TypeList<ComponentType, ComponentTypeList>.find<VideoScreen>(),
                TypeList<ComponentType, ComponentTypeList>.find<DrinkingFountain>(),
            };

            mFlags = 141360;

            mLayoutType = LayoutType.Cross;

            // Only the class name is stored; ModuleTypeRef.get resolves it to the canteen module
            // type on first use.
            mRequiredStructure.set<ModuleTypeCanteen>();

            initStrings();
        }
    }
}
