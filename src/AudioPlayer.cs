/*
 * Central sound playback with one dedicated music slot and a fixed pool of 32 effect slots, all
 * parented under one scene object. An effect takes the first idle slot, or else evicts the slot
 * holding the highest priority number, and the caller gets back an id that stopSound and fadeSound
 * later match against. Music changes go through a one-second fade-out counted down in update,
 * after which any queued track starts, so update has to run every frame for fades and track
 * changes to happen. Music and effect volumes start from the profile and multiply each
 * definition's own volume.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Planetbase
{
    public class AudioPlayer : Singleton<AudioPlayer>
    {
        /// <summary>
        /// The slot array is allocated with this length and most loops here iterate up to it, so
        /// changing it resizes the pool and the search together.
        /// </summary>
        private const int MaxSources = 32;

        private GameObject mParentSourceObject;
        private AudioSlot mMusicSlot;
        private AudioSlot[] mAudioSlots;
		/// <summary>
		/// Track waiting for the current fade-out to finish; update plays it once mFadeOutTime
		/// drops below zero.
		/// </summary>
		private MusicDefinition mNextMusic;
        private float mMusicVolume = 1.0f;
        private float mSfxVolume = 1.0f;
        /// <summary>
        /// Seconds left in the music fade-out. A value at or below zero means no fade is running,
        /// and -1 is set whenever music starts directly.
        /// </summary>
        private float mFadeOutTime = -1.0f;

        public AudioPlayer()
        {
            mParentSourceObject = new GameObject();
            mParentSourceObject.name = "Audio Sources";
            mMusicSlot = new AudioSlot(mParentSourceObject, "Music Source");
            mAudioSlots = new AudioSlot[MaxSources];
            for (int i = 0; i < MaxSources; ++i)
            {
                mAudioSlots[i] = new AudioSlot(mParentSourceObject, "Source " + i);
            }

            mMusicVolume = Singleton<Profile>.getInstance().getMusicVolumeNormalized();
            mSfxVolume = Singleton<Profile>.getInstance().getSfxVolumeNormalized();
        }

        public void playMusic(MusicDefinition definition, int trackIndex = -1)
        {
            if (definition != null)
            {
				// Starts at once when the music slot is idle, and resets mFadeOutTime so a fade
				// still counting down cannot lower or stop the new track.
				if (mMusicSlot.getSoundDefinition() == null || !mMusicSlot.isPlaying())
				{
					mMusicSlot.play(definition, mMusicVolume, false, trackIndex);
					mFadeOutTime = -1.0f;
				}
				else if (definition != mMusicSlot.getSoundDefinition())
				{
					// A different track is playing. stopMusic begins the fade and clears
					// mNextMusic, so the new definition must be queued after that call, not
					// before. Requesting the track that is already playing does nothing.
					stopMusic();
					mNextMusic = definition;
				}
            }
        }

        private int play(SoundDefinition definition, Selectable selectable, bool loop)
        {
            Vector3 position = (selectable != null) ? selectable.getPosition() : Vector3.zero;
            // Find an empty slot
            for (int i = 0; i < MaxSources; ++i)
            {
                if (!mAudioSlots[i].isPlaying())
                {
                    return mAudioSlots[i].play(definition, selectable, position, mSfxVolume, loop);
                }
            }
            
            // Try to replace with a sudio source with a less important sound
            int leastImportantSource = findLeastImportantSound();
            // Lower numbers are more important. Example: if the least important slot holds
            // priority 150 and the new sound has 140, the new sound takes that slot. A new sound
            // at 150 or more is dropped and InvalidId is returned.
            if (definition.getPriority() < mAudioSlots[leastImportantSource].getPriority())
            {
                return mAudioSlots[leastImportantSource].play(definition, selectable, position, mSfxVolume, loop);
            }
            
            return AudioSlot.InvalidId;
        }

        public int play(SoundDefinition definition, Selectable selectable = null)
        {
            return play(definition, selectable, false);
        }

        public int playLoop(SoundDefinition definition, Selectable selectable = null)
        {
            return play(definition, selectable, true);
        }
        
        /// <summary>
        /// Returns the index of the slot with the highest priority number. With ties, the strict
        /// comparison keeps the earliest index. play calls it only after finding no idle slot.
        /// </summary>
        public int findLeastImportantSound()
        {
            // Try to replace with a sudio source with a less important sound
            int leastImportantPriority = -1;
            int leastImportantSoundSource = -1;
            for (int i = 0; i < MaxSources; ++i)
            {
                int priority = mAudioSlots[i].getPriority();
                if (priority > leastImportantPriority)
                {
                    leastImportantSoundSource = i;
                    leastImportantPriority = priority;
                }
            }
            
            return leastImportantSoundSource;
        }
        
        public void stopSound(int id)
        {
            // An invalid id is only logged and the search still runs. Ids are handed out anew on
            // every play, so an id belonging to a sound that was replaced in its slot matches
            // nothing.
            if (id == AudioSlot.InvalidId)
                Debug.Log("Trying to stop invalid sound: " + id);
            
            for (int i = 0; i < MaxSources; ++i)
            {
                if (mAudioSlots[i].getId() == id)
                {
                    mAudioSlots[i].stop();
                    break;
                }
            }
        }
        
        /// <summary>
        /// Only marks the matching slot. The volume is lowered in AudioSlot.update, so the fade
        /// advances only while update runs.
        /// </summary>
        public void fadeSound(int id)
        {
            if (id == AudioSlot.InvalidId)
                Debug.Log("Trying to fade invalid sound: " + id);
            
            for (int i = 0; i < MaxSources; ++i)
            {
                if (mAudioSlots[i].getId() == id)
                {
                    mAudioSlots[i].fade();
                    break;
                }
            }
        }
        
        public void stopMusic()
        {
            // Gives one second of fade, since update scales the music volume by the remaining
            // time. Clearing mNextMusic cancels any track queued by an earlier playMusic.
            mFadeOutTime = 1.0f;
			mNextMusic = null;
        }
        
        public void stopLoopingSounds()
        {
            for (int i = 0; i < MaxSources; ++i)
            {
                if (mAudioSlots[i].isLooping())
                {
                    mAudioSlots[i].stop();
                }
            }
        }
        
        public void stopSelectableSounds(Selectable selectable)
        {
            // Stops every slot started for this selectable, not just the first. A null selectable
            // stops nothing, even though positionless sounds store null.
            if (selectable != null)
            {
                for (int i = 0; i < mAudioSlots.Length; ++i)
                {
                    if (mAudioSlots[i].getSelectable() == selectable)
                    {
                        mAudioSlots[i].stop();
                    }
                }
            }
        }
        
        public void update(float timeStep)
        {
            // Handle music fade out
            if (mFadeOutTime > 0.0f)
            {
                mFadeOutTime -= timeStep;
                SoundDefinition soundDefinition = mMusicSlot.getSoundDefinition();
                if (soundDefinition != null)
                {
                    // Linear fade, with volume falling in step with the remaining time. For
                    // example, definition volume 0.8, music volume 1 and 0.25 s left give 0.2.
                    mMusicSlot.setVolume(soundDefinition.Volume * mMusicVolume * mFadeOutTime);
                    if (mFadeOutTime < 0.0f)
                    {
                        mMusicSlot.stop();

						// The slot was just stopped, so playMusic sees it idle and starts the
						// queued track immediately.
						if (mNextMusic != null)
						{
							playMusic(mNextMusic);
							mNextMusic = null;
						}
                    }
                }
            }

            // Each slot advances its own effect fade every frame.
            for (int i = 0; i < MaxSources; ++i)
            {
                mAudioSlots[i].update(timeStep);
            }
        }
        
        public void setMusicVolume(float musicVolume)
        {
            mMusicVolume = musicVolume;
            // Applied immediately only to music that is playing. During a fade-out, update
            // overwrites this each frame with the faded value.
            if (mMusicSlot.isPlaying())
            {
                mMusicSlot.setVolume(mMusicVolume * mMusicSlot.getSoundDefinition().Volume);
            }
        }

		public bool isMusicPlaying()
		{
			return mMusicSlot.isPlaying();
		}
        
        public void setSfxVolume(float sfxVolume)
        {
            // Only sounds started afterwards use the new value. Sounds already playing keep their
            // volume.
            mSfxVolume = sfxVolume;
        }
        
        public float getMusicVolume()
        {
            return mMusicVolume;
        }
        
        public float getSfxVolume()
        {
            return mSfxVolume;
        }
    }
}
