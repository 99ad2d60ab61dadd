/*
 * Airlock module type with power generation -1000, size fixed at zero, and a fixed flag mask.
 */
namespace Planetbase
{
    public class ModuleTypeAirlock : ModuleType
    {
        public ModuleTypeAirlock()
        {
            mIcon = loadIcon();

            mPowerGeneration = -1000;

            mMinSize = 0;
            mMaxSize = 0;

            mFlags = 33812;

            initStrings();
        }
    }
}
