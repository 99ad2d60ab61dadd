/*
 * Registers the three planets; their order fixes the indices that the planet achievements compare
 * against.
 */
using UnityEngine;

namespace Planetbase
{
	public class PlanetList : TypeList<Planet, PlanetList>
	{
		public const int PlanetCount = 3;
		public PlanetList()
		{
			add(new PlanetClassD());
			add(new PlanetClassF());
			add(new PlanetClassM());
		}
	}
}
