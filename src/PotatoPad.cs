/*
 * Starchy pad for Potatoes, worked with the high pad animation and note taking, with no production
 * speed flag.
 */
using UnityEngine;

namespace Planetbase
{
	public class PotatoPad : VegetablePadStarchy
	{
		public PotatoPad() : base()
		{
			addUsageAnimation(CharacterAnimationType.WorkPadHigh, CharacterProp.Count, CharacterProp.Count);
			addUsageAnimation(CharacterAnimationType.TakeNotes, CharacterProp.Pad, CharacterProp.Count);
			// Adds two Potatoes vegetable entries, then one Starch entry.
			addResourceProduction<Vegetables>(ResourceSubtype.Potatoes);
			addResourceProduction<Vegetables>(ResourceSubtype.Potatoes);
			addResourceProduction<Starch>();
			
			initStrings();
		}
	}
}
