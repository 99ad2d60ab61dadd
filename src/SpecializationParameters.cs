/*
 * Serializable so that each specialization's color and head prefab sets can be edited inline on
 * CharacterDefinitions.
 */
using UnityEngine;

namespace Planetbase
{
	[System.Serializable]
	public class SpecializationParameters
	{
		public Color MainColor;
		public GameObject[] MaleHeads;
		public GameObject[] FemaleHeads;
		public GameObject[] UncoveredMaleHeads;
		public GameObject[] UncoveredFemaleHeads;
	}
}
