/*
 * Sound definition whose playback priority is always zero.
 */
using System;

namespace Planetbase
{
    [Serializable]
    public class AmbientSoundDefinition : SoundDefinition
    {
        public override int getPriority()
        {
            return 0;
        }
    }
}
