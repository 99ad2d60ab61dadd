/*
 * Data for one sound: a single clip or a set of alternatives, a base volume, and virtual playback
 * settings that subclasses override. The base values are priority 0, 2D, no mixer group, and
 * logarithmic rolloff between 1 and 500. It also remembers the last alternative clip played, so
 * AudioSourceExtensions.play can avoid repeating it.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Planetbase
{
    [System.Serializable]
    public class SoundDefinition
    {
        [Tooltip("A clip to play when this action happens")] public AudioClip Clip;
        [Tooltip("Play one of these clips at random")]public AudioClip[] AlternativeClips;
        [Range(0, 1)] public float Volume = 1.0f;
        /// <summary>
        /// Has no clips, so playing it sets nothing up.
        /// </summary>
        public static readonly SoundDefinition NoSound = new SoundDefinition();
        
		/// <summary>
		/// -1 means nothing has played yet, so any first random pick is kept.
		/// </summary>
		private int mLastPlayedClip = -1;

        public SoundDefinition()
        {
        }

        public virtual int getPriority()
        {
            return 0;
        }
        
        public virtual bool is3D()
        {
            return false;
        }
        
        public virtual AudioMixerGroup getMixerGroup()
        {
            return null;
        }
        
        public virtual AudioRolloffMode getRolloffMode()
        {
            return AudioRolloffMode.Logarithmic;
        }
        
        public virtual float getMinDistance()
        {
            return 1.0f;
        }
        
        public virtual float getMaxDistance()
        {
            return 500.0f;
        }
        
        public void setLastPlayedClip(int lastPlayedClip)
        {
            mLastPlayedClip = lastPlayedClip;
        }

        public int getLastPlayedClip()
        {
            return mLastPlayedClip;
        }
		
		/// <summary>
		/// Used to name looping slots. Falls back to the first alternative clip, then to "Unknown".
		/// </summary>
		public string getName()
		{
			if (Clip != null)
				return Clip.name;
			else if (AlternativeClips != null && AlternativeClips.Length > 0)
				return AlternativeClips[0].name;
			else
				return "Unknown";
		}
    }
}
