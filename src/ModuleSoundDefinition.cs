/*
 * Settings for a positional sound tied to a module and an action, always played in 3D through the
 * game mixer group with a configurable rolloff and distance range. Priority is 140 when
 * ModuleAction is nonzero and 150 otherwise.
 */
using UnityEngine;
using UnityEngine.Audio;


namespace Planetbase
{
    /// <summary>
    /// A 3D sound definition specifically designed for module sounds.
    /// </summary>
    [System.Serializable]
    public class ModuleSoundDefinition : SoundDefinition
    {
        public ModuleName Module;
        public ModuleAction ModuleAction;

        public AudioRolloffMode RolloffMode;

        [Range(0, 100)]
        public float MinDistance = 1;

        [Range(0, 500)]
        public float MaxDistance = 500;

        public override int getPriority()
        {
            return ModuleAction != 0 ? SoundList.ModulePriority : SoundList.ModuleAmbientPriority;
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
