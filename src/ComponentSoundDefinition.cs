/*
 * Extends SoundDefinition for sounds tied to a component. Each override returns either a fixed
 * value (priority 149, 3D on, the Game mixer group) or one of the serialized fields below.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

namespace Planetbase
{
	/*! Extension of the SoundDefinition containing data specific to a ComponentType. */
	[Serializable]
	public class ComponentSoundDefinition : SoundDefinition
	{
		public ComponentName Component;
		public AudioRolloffMode RolloffMode;
		/// <summary>
		/// Unity's Range attribute limits these values only in the Inspector; code can still assign
		/// values outside them.
		/// </summary>
		[Range(0, 100)]
		public float MinDistance = 1;
		[Range(0, 500)]
		public float MaxDistance = 500;

		public override int getPriority()
		{
			return 149;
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
