/*
 * Starchy pad for Wheat, worked with the low pad animation and note taking, with no production
 * speed flag.
 */
using UnityEngine;

namespace Planetbase
{
	public class WheatPad : VegetablePadStarchy
	{
		public WheatPad() : base()
		{
			addUsageAnimation(CharacterAnimationType.WorkPadLow, CharacterProp.Count, CharacterProp.Count);
			addUsageAnimation(CharacterAnimationType.TakeNotes, CharacterProp.Pad, CharacterProp.Count);
			// Adds two Wheat vegetable entries, then one Starch entry.
			addResourceProduction<Vegetables>(ResourceSubtype.Wheat);
			addResourceProduction<Vegetables>(ResourceSubtype.Wheat);
			addResourceProduction<Starch>();
			
			initStrings();
		}
	}
}
