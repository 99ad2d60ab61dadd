/*
 * Exterior water extractor module type with power generation -2000, water generation 5000, sizes 0
 * to 1, height 1 and exterior navigation radius 3.
 */
namespace Planetbase
{
    public class ModuleTypeWaterExtractor : ModuleType
    {
        public ModuleTypeWaterExtractor()
        {
            mIcon = loadIcon();

            mPowerGeneration = -2000;

            mExterior = true;

            mMinSize = 0;
            mMaxSize = 1;

            mHeight = 1.0f;

            mWaterGeneration = 5000;

            mExteriorNavRadius = 3.0f;

            initStrings();
        }
    }
}
