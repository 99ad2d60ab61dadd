using UnityEngine;
namespace Planetbase
{
	/// <summary>
	/// Type of an exterior module which requires a landing pad and relates to the landing permissions panel.
	/// </summary>
	public class ModuleTypeStarport : ModuleType
	{
		public ModuleTypeStarport()
		{
			mIcon                     = loadIcon();
			mPowerGeneration          = -6000;
			mExterior                 = true;
			mMinSize                  = 4;
			mMaxSize                  = 4;
			mFlags                    = 20480;
			mHeight                   = 0.0f;
			mRequiredStructure.set<ModuleTypeLandingPad>();

			initStrings();
			mRelatedPanel             = ModuleType.Panel.LandingPermissions;
		}
	}
}
