/*
 * Starchy pad for Rice, marked for fast production and worked with the high pad animation and note
 * taking.
 */
using UnityEngine;

namespace Planetbase
{
	public class RicePad : VegetablePadStarchy
	{
		public RicePad() : base()
		{
			mFlags |= FlagFastProduction;
			addUsageAnimation(CharacterAnimationType.WorkPadHigh, CharacterProp.Count, CharacterProp.Count);
			addUsageAnimation(CharacterAnimationType.TakeNotes, CharacterProp.Pad, CharacterProp.Count);
			// Adds two Rice vegetable entries, then one Starch entry.
			addResourceProduction<Vegetables>(ResourceSubtype.Rice);
			addResourceProduction<Vegetables>(ResourceSubtype.Rice);
			addResourceProduction<Starch>();
			
			initStrings();
		}
	}
}
