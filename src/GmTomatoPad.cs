/*
 * Defines the GM tomato pad, a vegetable pad that adds the fast production flag to its base flags.
 * It uses low-pad work and note-taking animations, registers tomato production four times and
 * requires TechGmTomatoes.
 */
using System;
using UnityEngine;

namespace Planetbase
{
	public class GmTomatoPad : VegetablePad
	{
		public GmTomatoPad()
		{
			mFlags |= FlagFastProduction;
			addUsageAnimation(CharacterAnimationType.WorkPadLow);
			addUsageAnimation(CharacterAnimationType.TakeNotes, CharacterProp.Pad, CharacterProp.Count);
			addResourceProduction<Vegetables>(ResourceSubtype.Tomatoes);
			addResourceProduction<Vegetables>(ResourceSubtype.Tomatoes);
			addResourceProduction<Vegetables>(ResourceSubtype.Tomatoes);
			addResourceProduction<Vegetables>(ResourceSubtype.Tomatoes);
			mRequiredTech = TypeList<Tech, TechList>.find<TechGmTomatoes>();
			initStrings();
		}
	}
}
