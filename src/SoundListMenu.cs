/*
 * Holds the menu-screen button sounds and menu music on a prefab, using the same self-registering
 * instance and lazy prefab load as SoundList.
 */
using UnityEngine;

namespace Planetbase
{
    public class SoundListMenu : MonoBehaviour
    {
        [Header("UI Sounds")]
        public BasicSoundDefinition ButtonClick;
        public BasicSoundDefinition ButtonClickMenuSwitch;

        [Header("Music")]
        public MusicDefinition Menu;

        private static SoundListMenu mInstance;

        public SoundListMenu()
        {
            mInstance = this;
        }

        public static SoundListMenu getInstance()
        {
            if (mInstance == null)
            {
                // Loaded only when no instance has registered itself through the constructor.
                mInstance = ResourceUtil.loadPrefab("Prefabs/Misc/PrefabSoundListMenu").GetComponent<SoundListMenu>();
            }

            return mInstance;
        }
    }
}
