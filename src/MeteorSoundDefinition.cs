/*
 * Game sound definition with near and far distances, 10 and 200 by default.
 */
using System;

namespace Planetbase
{
    [Serializable]
    public class MeteorSoundDefinition : GameSoundDefinition
    {
        public float NearDistance = 10.0f;
        public float FarDistance = 200.0f;
    }
}
