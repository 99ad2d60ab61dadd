/*
 * Vegetable pad for Lettuce, marked for fast production and worked with the high pad animation and
 * note taking.
 */
using UnityEngine;

namespace Planetbase
{
	public class LettucePad : VegetablePad
	{
		public LettucePad() : base()
		{
			mFlags |= FlagFastProduction;
			addUsageAnimation(CharacterAnimationType.WorkPadHigh, CharacterProp.Count, CharacterProp.Count);
			addUsageAnimation(CharacterAnimationType.TakeNotes, CharacterProp.Pad, CharacterProp.Count);
			// All three entries are Lettuce, with none given to Starch.
			addResourceProduction<Vegetables>(ResourceSubtype.Lettuce);
			addResourceProduction<Vegetables>(ResourceSubtype.Lettuce);
			addResourceProduction<Vegetables>(ResourceSubtype.Lettuce);
			
			initStrings();
		}
	}
}
