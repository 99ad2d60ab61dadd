/*
 * Configures a circular dome module type with a size range of 0 to 1, oxygen generation of 20, and
 * power and water generation of -1000 each, then loads its strings.
 */
namespace Planetbase
{
	public class ModuleTypeOxygenGenerator : ModuleType
	{
		public ModuleTypeOxygenGenerator ()
		{
			this.mIcon = this.loadIcon ();
			this.mPowerGeneration = -1000;
			this.mWaterGeneration = -1000;
			this.mMinSize = 0;
			this.mMaxSize = 1;
			this.mOxygenGeneration = 20;
			this.mFlags = ModuleType.FlagDome;
			this.mLayoutType = ModuleType.LayoutType.Circular;
			this.initStrings ();
		}
	}
}
