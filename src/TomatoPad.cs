/*
 * Vegetable pad for Tomatoes, marked for fast production and worked with the low pad animation and
 * note taking.
 */
using UnityEngine;

namespace Planetbase
{
	public class TomatoPad : VegetablePad
	{
		public TomatoPad() : base()
		{
			mFlags |= FlagFastProduction;
			addUsageAnimation(CharacterAnimationType.WorkPadLow, CharacterProp.Count, CharacterProp.Count);
			addUsageAnimation(CharacterAnimationType.TakeNotes, CharacterProp.Pad, CharacterProp.Count);
			// All three entries are Tomatoes, whereas the starchy pads give one entry to Starch.
			addResourceProduction<Vegetables>(ResourceSubtype.Tomatoes);
			addResourceProduction<Vegetables>(ResourceSubtype.Tomatoes);
			addResourceProduction<Vegetables>(ResourceSubtype.Tomatoes);
			
			initStrings();
		}
	}
}
