/*
 * Configures the telescope as an exterior module of size 1 to 2, with power generation -1000,
 * interception chances 0, 0.4 and 0.6, and a control center required.
 */
namespace Planetbase
{
	public class ModuleTypeTelescope : ModuleType
	{

		public ModuleTypeTelescope()
		{
			this.mPowerGeneration = -1000;
			this.mIcon = loadIcon();
			this.mExterior = true;
			this.mMinSize = 1;
			this.mMaxSize = 2;
			this.mHeight = 1.5f;
			this.mDisasterInterceptionChances = new float[]
			{
				0f,
				0.4f,
				0.6f
			};
			this.mFlags |= 786432;
			this.mExteriorNavRadius = 6f;
			this.mRequiredStructure.set<ModuleTypeControlCenter>();
			this.initStrings();
		}
	}
}
