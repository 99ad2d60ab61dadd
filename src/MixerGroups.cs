/*
 * Component exposing the audio mixer groups through one static instance, created from a prefab
 * when needed.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Planetbase
{
    public class MixerGroups : MonoBehaviour
    {
        public AudioMixerGroup Music;
        public AudioMixerGroup Sfx;
        public AudioMixerGroup Game;
        public AudioMixerGroup Ui;
        public AudioMixerGroup Modules;
        public AudioMixerGroup Ambient;

        /// <summary>
        /// Each new instance replaces the static reference, so the one created last wins.
        /// </summary>
        public MixerGroups()
        {
            mInstance = this;
        }

        public static MixerGroups getInstance()
        {
            // Unity's null check also treats a destroyed instance as missing, so the prefab is
            // instantiated again.
            if (mInstance == null)
            {
                mInstance = Object.Instantiate(ResourceUtil.loadPrefab("Prefabs/Misc/PrefabMixerGroups")).GetComponent<MixerGroups>();
            }
            return mInstance;
        }

        private static MixerGroups mInstance;
    }
}
