/*
 * Exterior monolith module type fixed at size 2 and height 4, worth 30 prestige, costing 5
 * bioplastic and 20 metal, and requiring a solar panel.
 */
namespace Planetbase
{
    public class ModuleTypeMonolith : ModuleType
    {
        public ModuleTypeMonolith()
        {
            mIcon = loadIcon();
            mExterior = true;

            mMinSize = 2;
            mMaxSize = 2;

            mHeight = 4.0f;

            mPrestige = 30;

            mCost = new ResourceAmounts();
            mCost.add(TypeList<ResourceType, ResourceTypeList>.find<Bioplastic>(), 5);
            mCost.add(TypeList<ResourceType, ResourceTypeList>.find<Metal>(), 20);

            mRequiredStructure.set<ModuleTypeSolarPanel>();

            initStrings();
        }
    }
}
