/*
 * Starchy pad for Maize, marked for slow production and worked with the low pad animation and note
 * taking.
 */
using UnityEngine;

namespace Planetbase
{
	public class MaizePad : VegetablePadStarchy
	{
		public MaizePad() : base()
		{
			mFlags |= FlagSlowProduction;
			addUsageAnimation(CharacterAnimationType.WorkPadLow, CharacterProp.Count, CharacterProp.Count);
			addUsageAnimation(CharacterAnimationType.TakeNotes, CharacterProp.Pad, CharacterProp.Count);
			// Adds two Maize vegetable entries, then one Starch entry.
			addResourceProduction<Vegetables>(ResourceSubtype.Maize);
			addResourceProduction<Vegetables>(ResourceSubtype.Maize);
			addResourceProduction<Starch>();
			
			initStrings();
		}
	}
}
