/*
 * Sets up an exterior radio antenna module of size 1 to 2 that requires a control center.
 * RadioConsole names this module as its operated module type.
 */
using UnityEngine;

namespace Planetbase
{
	//! Radio antenna module.
	public class ModuleTypeRadioAntenna : ModuleType
	{
		public ModuleTypeRadioAntenna()
		{
			mPowerGeneration = -1000;
			mIcon = this.loadIcon();
			mExterior = true;
			mMinSize = 1;
			mMaxSize = 2;
			mHeight = 2;
			this.mRadioInterceptionChances = new float[] { 0, 0.3f, 0.5f };
			// The bits are OR-ed in, so flags already set by the base class stay set.
			mFlags |= 786432;
			mExteriorNavRadius = 4;
			mRequiredStructure.set<ModuleTypeControlCenter>();
			this.initStrings();
		}
	}
}
