/*
 * Defines the storage module type. It consumes 1000 power and comes in sizes 1 to 3, plus size 4
 * through TechMassiveStorage. It uses a circular layout and requires an oxygen generator.
 */
namespace Planetbase
{
    public class ModuleTypeStorage : ModuleType
    {
        public ModuleTypeStorage()
        {
            mIcon = loadIcon();

            mPowerGeneration = -1000;
            mMinSize = 1;
            mMaxSize = 3;
            mExtraSize = 4;
            mExtraSizeTech = TypeList<Tech, TechList>.find<TechMassiveStorage>();
            mFlags = 56;
            mLayoutType = LayoutType.Circular;
            mRequiredStructure.set<ModuleTypeOxygenGenerator>();

            initStrings();
        }
    }
}
