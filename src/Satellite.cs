/*
 * Serializable satellite setup: a prefab with its speed and distance.
 */
using UnityEngine;

namespace Planetbase
{
    [System.Serializable]
    public class Satellite
    {
        public GameObject Prefab;
        public float      Speed;
        public float      Distance;
    }
}
