/*
 * Describes a non-positional sound with zero priority that plays through the UI mixer group of the
 * shared MixerGroups instance.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

namespace Planetbase
{
	[Serializable]
	public class BasicSoundDefinition : SoundDefinition
	{
		public BasicSoundDefinition() {}

		public override int getPriority()
		{
			return 0;
		}

		public override bool is3D()
		{
			return false;
		}

		public override AudioMixerGroup getMixerGroup()
		{
			return MixerGroups.getInstance().Ui;
		}
	}
}
