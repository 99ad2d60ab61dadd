/*
 * Vegetable pad for Onions, worked with the high pad animation and note taking, with no production
 * speed flag.
 */
using UnityEngine;

namespace Planetbase
{
	public class OnionPad : VegetablePad
	{
		public OnionPad() : base()
		{
			addUsageAnimation(CharacterAnimationType.WorkPadHigh, CharacterProp.Count, CharacterProp.Count);
			addUsageAnimation(CharacterAnimationType.TakeNotes, CharacterProp.Pad, CharacterProp.Count);
			// Adds three Onions entries and no Starch.
			addResourceProduction<Vegetables>(ResourceSubtype.Onions);
			addResourceProduction<Vegetables>(ResourceSubtype.Onions);
			addResourceProduction<Vegetables>(ResourceSubtype.Onions);
			
			initStrings();
		}
	}
}
