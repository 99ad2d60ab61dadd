/*
 * Holds the current planet's index into the PlanetList and saves and loads it as planet-index.
 * getCurrentPlanet resolves the index against that list for EnvironmentManager, while the landing
 * achievements compare the index directly.
 */
using System.Collections.Generic;
using System.Xml;

namespace Planetbase
{
	public class PlanetManager : Singleton<PlanetManager>
	{
		private int mCurrentPlanetIndex;

		public PlanetManager()
		{
		}

		public void setCurrentPlanetIndex(int currentPlanetIndex)
		{
			mCurrentPlanetIndex = currentPlanetIndex;
		}

		public int getCurrentPlanetIndex()
		{
			return mCurrentPlanetIndex;
		}

		public static Planet getCurrentPlanet()
		{
			List<Planet> list = TypeList<Planet, PlanetList>.get();
			// The index is used as it stands; a value outside the list makes the List indexer
			// throw ArgumentOutOfRangeException.
			return list[Singleton<PlanetManager>.getInstance().mCurrentPlanetIndex];
		}

		public void serialize(XmlNode rootNode, string name)
		{
			XmlNode xmlNode = Serialization.createNode(rootNode, name, null);
			Serialization.serializeInt(xmlNode, "planet-index", mCurrentPlanetIndex);
		}

		public void deserialize(XmlNode node)
		{
			mCurrentPlanetIndex = Serialization.deserializeInt(node["planet-index"]);
		}
	}
}
