/*
 * Exterior signpost module type with power generation -1000, sizes 0 to 1, height 4, 10 prestige,
 * and a solar panel as required structure.
 */
namespace Planetbase
{
    public class ModuleTypeSignpost : ModuleType
    {
        public ModuleTypeSignpost()
        {
            mIcon = loadIcon();

            mPowerGeneration = -1000;

            mExterior = true;

            mMinSize = 0;
            mMaxSize = 1;

            mHeight = 4.0f;

            mPrestige = 10;

            mRequiredStructure.set<ModuleTypeSolarPanel>();

            initStrings();
        }
    }
}
