/*
 * Sound definition for music, with a fixed priority of SoundList.MusicPriority, always 2D, and
 * routed to the Music mixer group.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Planetbase
{
    [System.Serializable]
    public class MusicDefinition : SoundDefinition
    {
        public MusicDefinition()
        {
        }

        public override int getPriority()
        {
            return SoundList.MusicPriority;
        }

        /// <summary>
        /// Returning false makes AudioSourceExtensions set spatialBlend to 0.
        /// </summary>
        public override bool is3D()
        {
            return false;
        }

        public override AudioMixerGroup getMixerGroup()
        {
            return MixerGroups.getInstance().Music;
        }
    }
}
