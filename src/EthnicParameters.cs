using UnityEngine;

namespace Planetbase
{
	// Ethnic parameters for the character head generation.
	[System.Serializable]
	public class EthnicParameters
	{
		public Color[] SkinColors;
		public Color[] HairColors;
	}
}
