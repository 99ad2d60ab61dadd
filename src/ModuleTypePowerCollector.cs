namespace Planetbase
{
	// Exterior module that stores the power grid's surplus, as the water tank stores water.
	public class ModuleTypePowerCollector : ModuleType
	{
		public ModuleTypePowerCollector()
		{
			mIcon = loadIcon();
			mExterior = true;
			mMinSize = 0;
			mMaxSize = 1;
			mHeight = 2.0f;
			mPowerStorageCapacity = 400000;
			mRequiredStructure.set<ModuleTypeSolarPanel>();
			mExteriorNavRadius = 3.0f;
			initStrings();
		}
	}
}
