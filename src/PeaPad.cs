/*
 * Starchy pad for Peas, marked for fast production and worked with the low pad animation and note
 * taking.
 */
using UnityEngine;

namespace Planetbase
{
	public class PeaPad : VegetablePadStarchy
	{
		public PeaPad() : base()
		{
			mFlags |= FlagFastProduction;
			addUsageAnimation(CharacterAnimationType.WorkPadLow, CharacterProp.Count, CharacterProp.Count);
			addUsageAnimation(CharacterAnimationType.TakeNotes, CharacterProp.Pad, CharacterProp.Count);
			// Adds two Peas vegetable entries, then one Starch entry.
			addResourceProduction<Vegetables>(ResourceSubtype.Peas);
			addResourceProduction<Vegetables>(ResourceSubtype.Peas);
			addResourceProduction<Starch>();
			
			initStrings();
		}
	}
}
