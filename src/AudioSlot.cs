/*
 * Wraps one Unity AudioSource on its own child object and tracks what it plays: the sound
 * definition, the selectable it belongs to and a numeric id. Each play call starts the clip
 * through the AudioSource extension, takes a fresh id from a counter shared by all slots, and
 * renames the object while looping so the slot can be told apart in the scene hierarchy. stop
 * clears the definition and clip. fade makes update lower the volume each frame until the slot
 * stops.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Planetbase
{
    public class AudioSlot
    {
        public const int InvalidId = -1;

        /// <summary>
        /// Static, so ids are unique across every slot, and an id from a replaced sound never
        /// matches the slot's new one.
        /// </summary>
        private static int mNextId;
        
        /// <summary>
        /// Base object name, restored whenever the slot stops or plays a non-looping sound.
        /// </summary>
        private string mName;
        private int mId;
        private bool mFading;
        private GameObject mAudioSourceObject;
        private AudioSource mAudioSource;
        private SoundDefinition mSoundDefinition;
        private Selectable mSelectable;
        
        public AudioSlot(GameObject parent, string name)
        {
            mAudioSourceObject = new GameObject();
            mAudioSource = mAudioSourceObject.AddComponent<AudioSource>();
            mAudioSource.transform.parent = parent.transform;
            mAudioSourceObject.name = name;
            mName = name;
        }

        public int play(SoundDefinition soundDefinition, Selectable selectable, Vector3 position, float volume, bool loop, int trackIndex = -1)
        {
            // Set before starting so a 3D sound begins at the selectable's location.
            mAudioSourceObject.transform.position = position;
            mSelectable = selectable;
			mSoundDefinition = soundDefinition;
            mAudioSource.play(soundDefinition, loop, volume, trackIndex);
            mId = mNextId++;
            // A new sound cancels any fade still pending on this slot.
            mFading = false;
            if (loop)
                mAudioSourceObject.name = mName + " (looping: " + soundDefinition.getName() + ")";
            else
                mAudioSourceObject.name = mName;
            return mId;
        }

        public int play(SoundDefinition soundDefinition, float volume, bool loop, int presetTrack = -1)
        {
            return play(soundDefinition, null, Vector3.zero, volume, loop, presetTrack);
        }
        
        public void stop()
        {
			// Once cleared, getPriority cannot be used on this slot until it plays again, because
			// it reads the definition's priority.
			mSoundDefinition = null;
			mAudioSource.Stop();
			mAudioSource.clip = null;
            mFading = false;
            mAudioSourceObject.name = mName;
        }
		
		public SoundDefinition getSoundDefinition()
		{
			return mSoundDefinition;
		}

        public bool isPlaying()
		{
			return mAudioSource.isPlaying;
		}

        public bool isLooping()
		{
			return isPlaying() && mAudioSource.loop;
		}
        
        public void setVolume(float volume)
        {
            mAudioSource.volume = volume;
        }
        
        public int getPriority()
        {
            return mSoundDefinition.getPriority();
        }
        
        public int getId()
        {
            return mId;
        }
        
        public void update(float timeStep)
        {
            if (mFading)
            {
                // Volume drops by timeStep per update, about one unit per second. From 0.5 with
                // steps of 0.02 it takes 25 updates, and the final step stops the slot instead of
                // going negative.
                if (mAudioSource.volume > timeStep)
                {
                    mAudioSource.volume -= timeStep;
                }
                else
                {
                    stop();
                }
            }
        }
        
        public void fade()
        {
            mFading = true;
        }

        public Selectable getSelectable()
        {
            return mSelectable;
        }
    }
}
