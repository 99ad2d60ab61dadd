/*
 * Loads one prefab per CharacterProp value into an array at construction, then clones the prefab
 * for a given enum value on request.
 */
using UnityEngine;

namespace Planetbase
{
	// Creates character prop instances.
	public class CharacterPropManager : Singleton<CharacterPropManager>
	{
		private GameObject[] mPropPrefabs;
		
		public CharacterPropManager()
		{
			// Only values 0 to 4 are loaded, and createProp indexes the array directly by enum
			// value, so any higher value throws.
			int prefabCount = 5;

			mPropPrefabs = new GameObject[prefabCount];
			for (int i = 0; i < prefabCount; i++)
			{
				mPropPrefabs[i] = ResourceUtil.loadPrefab("Prefabs/Characters/Props/PrefabProp" + (CharacterProp)i);
			}
		}

		public GameObject createProp(CharacterProp prop)
		{
			return GameObject.Instantiate(mPropPrefabs[(int)prop]);
		}
	}
}
