/*
 * Holds inspector-tuned settings for game sounds and supplies them to the SoundDefinition base
 * through overrides: every game sound is 3D, routed to the game mixer group, and uses the rolloff
 * mode, distance range and priority set here.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

namespace Planetbase
{
	// Custom subclass of SoundDefinition that handles game sounds.
	[System.Serializable]
	public class GameSoundDefinition : SoundDefinition
	{
		/// <summary>
		/// Range attributes only bound the inspector sliders; values assigned from code are not
		/// clamped.
		/// </summary>
		[Range( 0f, 0.1f )]
		public float RandomVolume;

		[Range( 0f, 0.4f )]
		public float RandomPitch;

		public AudioRolloffMode RolloffMode;
		[Range( 0f, 100f )]
		public float MinDistance = 1f;
		[Range( 0f, 500f )]
		public float MaxDistance = 500f;

		[Range( 1, 255 )]
		[Tooltip( "1 = Highest, 255 = Lowest" )]
		public int Priority = 100;

		// Overrides
		// =========
		public override int getPriority()
		{
			return Priority;
		}

		public override bool is3D()
		{
			return true;
		}

		public override AudioMixerGroup getMixerGroup()
		{
			return MixerGroups.getInstance().Game;
		}

		public override AudioRolloffMode getRolloffMode()
		{
			return RolloffMode;
		}

		public override float getMinDistance()
		{
			return MinDistance;
		}

		public override float getMaxDistance()
		{
			return MaxDistance;
		}
	}
}
