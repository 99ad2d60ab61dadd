/*
 * Serializable ship prefab sets: one colony prefab, then arrays for colonist, civilian and
 * military visitor, and merchant ships, each in small and large sizes.
 */
using UnityEngine;

namespace Planetbase
{
    [System.Serializable]
    public class ShipPrefabs
    {
        public GameObject   Colony;
        public GameObject[] ColonistSmall;
        public GameObject[] ColonistLarge;
        public GameObject[] VisitorSmallCivillian;
        public GameObject[] VisitorSmallMilitary;
        public GameObject[] VisitorLargeCivillian;
        public GameObject[] VisitorLargeMilitary;
        public GameObject[] MerchantSmall;
        public GameObject[] MerchantLarge;
    }
}
