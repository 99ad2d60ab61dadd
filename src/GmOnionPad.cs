/*
 * Defines the GM onion pad, a vegetable pad that adds the fast production flag to its base flags.
 * It uses high-pad work and note-taking animations, registers onion production four times and
 * requires TechGmOnions.
 */
using System;
using UnityEngine;

namespace Planetbase
{
	public class GmOnionPad : VegetablePad
	{
		public GmOnionPad()
		{
			mFlags |= FlagFastProduction;
			addUsageAnimation(CharacterAnimationType.WorkPadHigh);
			addUsageAnimation(CharacterAnimationType.TakeNotes, CharacterProp.Pad, CharacterProp.Count);
			addResourceProduction<Vegetables>(ResourceSubtype.Onions);
			addResourceProduction<Vegetables>(ResourceSubtype.Onions);
			addResourceProduction<Vegetables>(ResourceSubtype.Onions);
			addResourceProduction<Vegetables>(ResourceSubtype.Onions);
			mRequiredTech = TypeList<Tech, TechList>.find<TechGmOnions>();
			initStrings();
		}
	}
}
