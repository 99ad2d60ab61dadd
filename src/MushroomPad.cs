/*
 * Vegetable pad for Mushrooms, marked for slow production and worked with the high pad animation
 * and note taking.
 */
using UnityEngine;

namespace Planetbase
{
	public class MushroomPad : VegetablePad
	{
		public MushroomPad() : base()
		{
			mFlags |= FlagSlowProduction;
			addUsageAnimation(CharacterAnimationType.WorkPadHigh, CharacterProp.Count, CharacterProp.Count);
			addUsageAnimation(CharacterAnimationType.TakeNotes, CharacterProp.Pad, CharacterProp.Count);
			// All three entries are Mushrooms, with none given to Starch.
			addResourceProduction<Vegetables>(ResourceSubtype.Mushrooms);
			addResourceProduction<Vegetables>(ResourceSubtype.Mushrooms);
			addResourceProduction<Vegetables>(ResourceSubtype.Mushrooms);
			
			initStrings();
		}
	}
}
