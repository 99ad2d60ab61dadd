using UnityEngine;
namespace Planetbase
{
	// Class that defines the visuals of a particular asset bundle.
	public class PlanetDefinition : MonoBehaviour
	{
		// Huge background texture.
		public Texture2D LoadingBackground;

		// Material used for the blurred skydome version (for the space view).
		public Material MaterialSkydomeClose;

		// Prefab for the little dust tail behind a colony ship.
		public GameObject ColonyShipDust;

		// Prefab for the little dust tail behind a bot.
		public GameObject BotDust;

		// Definition of the prefab that defines the planet.
		public GameObject Prefab;

		// Definition of the prefab that defines the title screen scene.
		public GameObject TitleScene;

		// Prefab used for the lens flare.
		public GameObject SunFlare;

		// Prefab used for the meteor crater shockwave.
		public GameObject MeteorCrater;

		// Prefab holding the environment parameters (fog, skybox, etc.).
		public GameObject EnvironmentParameters;

		// Set of detail meshes.
		public GameObject[] DetailMeshes;

		// Set of pebbles/lumps around the central rock.
		public GameObject[] CentralRocks;

		// Set of side rocks.
		public GameObject[] SideRocks;

		// Set of sprites for the mountain backdrop.
		public GameObject[] Backdrops;

		// Multiply terrain height by this factor (1 = default height).
		public float TerrainHeightMultiplier = 1.0f;

		// Hours of daylight.
		public float DayHours = 12.0f;

		// Hours of night.
		public float NightHours = 8.0f;

		// Multiplied with normal crater count.
		public float CraterDensity;

		// Offset on all terrain heights.
		public float TerrainHeightOffset;

		// Flag whether this planet is locked or can be played.
		public bool Locked;

		// Array of satellite definitions.
		public Satellite[] Satellites;
	}
}
