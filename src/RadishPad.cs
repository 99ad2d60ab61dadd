/*
 * Vegetable pad for Radishes, worked with the high pad animation and note taking, with no
 * production speed flag.
 */
using UnityEngine;

namespace Planetbase
{
	public class RadishPad : VegetablePad
	{
		public RadishPad() : base()
		{
			addUsageAnimation(CharacterAnimationType.WorkPadHigh, CharacterProp.Count, CharacterProp.Count);
			addUsageAnimation(CharacterAnimationType.TakeNotes, CharacterProp.Pad, CharacterProp.Count);
			// Adds three Radishes entries and no Starch.
			addResourceProduction<Vegetables>(ResourceSubtype.Radishes);
			addResourceProduction<Vegetables>(ResourceSubtype.Radishes);
			addResourceProduction<Vegetables>(ResourceSubtype.Radishes);
			
			initStrings();
		}
	}
}
