/*
 * Wraps an effect's game object and every particle system under it, so that the whole group can be
 * driven as one. Emission and play state changes are applied to every system. Reads of emission
 * settings use only the first system. A typical lifecycle is to stop emission, poll until no
 * particles remain, then destroy the object.
 */
using System;
using UnityEngine;

namespace Planetbase
{
    /// <summary>
    /// Game objects specifically for particle systems (effects).
    /// </summary>
    public class ParticleSystemData
    {
        private GameObject mGameObject;
        private ParticleSystem[] mSystems;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ParticleSystemData(GameObject gameObject)
        {
            mGameObject = gameObject;
            // The array includes a system on the object itself as well as those on its children.
            mSystems = gameObject.GetComponentsInChildren<ParticleSystem>();
            if(mSystems == null || mSystems.Length == 0)
            {
                // Construction continues after this error. With an empty array the loops below do
                // nothing, and the getters that read index 0 cannot be used.
                Debug.LogError("Object has no valid particle systems: " + mGameObject.name);
            }
        }

        /// <summary>
        /// Removes the game object and destroys all associated data.
        /// </summary>
        public void destroy()
        {
            UnityEngine.Object.Destroy(mGameObject);
        }

        /// <summary>
        /// Turns off emissions of new particles.
        /// </summary>
        public void stop()
        {
            for(int i = 0; i < mSystems.Length; ++i)
            {
                mSystems[i].enableEmission = false;
            }
        }

        /// <summary>
        /// Gets whether all the particles have been removed.
        /// </summary>
        public bool isFinished()
        {
            for(int i = 0; i < mSystems.Length; ++i)
            {
                // A single live particle in any system is enough to report the effect as
                // unfinished. After emission stops, this becomes true once all existing particles
                // have died out.
                if(mSystems[i].particleCount > 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Called when the global time scale is updated.
        /// Pauses and un-pauses systems when the time gets adjusted.
        /// </summary>
        public void onTimeScaleChanged(float timeScale, bool paused)
        {
            for(int i = 0; i < mSystems.Length; ++i)
            {
                ParticleSystem sys = mSystems[i];
                // Only systems that are playing are paused, and only systems that are not playing
                // are started. Paused systems count as not playing, so they resume when unpaused.
                if(paused && sys.isPlaying)
                {
                    mSystems[i].Pause();
                }
                else if(!paused && !sys.isPlaying)
                {
                    mSystems[i].Play();
                }
            }
        }

        /// <summary>
        /// Sets emission enabled/disabled for ALL systems under this particle system.
        /// </summary>
        public void setEmissionEnabled(bool enabled)
        {
            for(int i = 0; i < mSystems.Length; ++i)
            {
                mSystems[i].enableEmission = enabled;
            }
        }

        #region Get/set
        public GameObject getGameObject()
        {
            return mGameObject;
        }

        /// <summary>
        /// Gets the number of particles being emitted per second.
        /// </summary>
        public float getEmissionRate()
        {
            // This reads only the first system found, even though the setter below writes the same
            // rate to all of them.
            return mSystems[0].emissionRate;
        }

        /// <summary>
        /// Gets whether emission is enabled for the root particle system.
        /// </summary>
        public bool isEmissionEnabled()
        {
            return mSystems[0].enableEmission;
        }

        /// <summary>
        /// Sets the rate in particles per second for ALL particle systems.
        /// </summary>
        public void setEmissionRate(float rate)
        {
            for(int i = 0; i < mSystems.Length; ++i)
            {
                mSystems[i].emissionRate = rate;
            }
        }
        #endregion
    }
}
