/*
 * Defines the landing pad as an exterior module of fixed size 2 with zero height. It needs a solar
 * panel and links to the landing permissions panel.
 */
namespace Planetbase
{
	/**
	 * Landing pad provides docking permanent base for landers and shuttles.
	 */
	public class ModuleTypeLandingPad : ModuleType
	{
		public ModuleTypeLandingPad()
		{
			mIcon = loadIcon();

			mPowerGeneration = -2000;
			mFlags = 4097;
			mExterior = true;
			mMinSize = 2;
			mMaxSize = 2;
			mHeight = 0f;
			mRequiredStructure.set<ModuleTypeSolarPanel>();

			initStrings();

			mRelatedPanel = Panel.LandingPermissions;
		}
	}
}
