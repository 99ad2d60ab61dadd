/*
 * Holds the character look data edited on a prefab and hands out one shared copy. On first use,
 * getInstance instantiates the PrefabCharacterDefinitions prefab and caches its component.
 * Specialization constructors then read a MainColor and head lists from the matching entry.
 */
using UnityEngine;

namespace Planetbase
{
	public class CharacterDefinitions : MonoBehaviour
	{
		private static CharacterDefinitions mInstance;
		
		[Header("Ethnics")]
		public EthnicParameters WhiteMale;
		public EthnicParameters BlackMale;
		public EthnicParameters AsianMale;
		public EthnicParameters WhiteFemale;
		public EthnicParameters BlackFemale;
		public EthnicParameters AsianFemale;
		
		[Header("Specializations")]
		public SpecializationParameters Worker;
		public SpecializationParameters Engineer;
		public SpecializationParameters Biologist;
		public SpecializationParameters Medic;
		public SpecializationParameters Guard;
		public SpecializationParameters Guest;
		
		[Header("Common Heads")]
		public GameObject[] MaleHeads;
		public GameObject[] FemaleHeads;
		
		[Header("Guest Colors")]
		public Color[] GuestPrimaryColors;
		public Color[] GuestSecondaryColors;
		
		public static CharacterDefinitions getInstance()
		{
			// Unity's overloaded null check also treats a destroyed instance as null, so a new
			// copy is instantiated in that case too.
			if(mInstance == null)
			{
				mInstance = Object.Instantiate<GameObject>(ResourceUtil.loadPrefab("Prefabs/Misc/PrefabCharacterDefinitions")).GetComponent<CharacterDefinitions>();
			}
			
			return mInstance;
		}
	}
}
