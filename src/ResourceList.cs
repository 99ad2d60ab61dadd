/*
 * The game's asset registry: the textures, fonts, materials and prefabs the code uses directly,
 * set on the PrefabResourceList prefab. getInstance instantiates that prefab on first use and
 * tints its icons to the interface colour; StaticIcons reads the processed icons.
 */
using UnityEngine;

namespace Planetbase
{
	/// <summary>
	/// A MonoBehaviour whose public fields are filled in on the registry prefab; code reaches it
	/// through getInstance rather than placing it in a scene.
	/// </summary>
	public class ResourceList : MonoBehaviour
	{
		/// <summary>
		/// Cached component of the instantiated prefab. Unity's null check is also true for a
		/// destroyed object, so if the instance is destroyed, the next getInstance call
		/// instantiates a fresh one and runs its setup again.
		/// </summary>
		private static ResourceList mInstance;

		/// <summary>
		/// Header only groups the fields in the inspector; it has no effect at run time.
		/// </summary>
		[Header("Textures")]
		public Texture2D TextureCompanyLogo;
		public Texture2D TextureCrosshair;
		public Texture2D TextureSlot;
		public Texture2D TextureTransform;
		public Texture2D TextureHighlight;
		public Texture2D TextureSelectionArrow;
		public Texture2D TextureMilestoneGauge;
		public Texture2D TextureMilestoneGaugeCompleted;
		public Texture2D TextureTickerArrowUp;
		public Texture2D TextureTickerArrowDown;
		public Texture2D TextureBar;
		public Texture2D TextureBarBackground;
		public Texture2D TextureBarVertical;
		public Texture2D TextureBarVerticalBackground;
		/// <summary>
		/// The two alert overlays are plain textures assigned on the prefab like the ones above;
		/// nothing in this class processes them.
		/// </summary>
		public Texture2D OverlayYellowAlert;
		public Texture2D OverlayRedAlert;
		/// <summary>
		/// Title, Icons and Ui are container objects assigned on the prefab; getInstance prepares
		/// Ui and Icons once, right after instantiation, before handing the registry out.
		/// </summary>
		public TitleTextures Title;
		public IconContainer Icons;
		public UiIcons Ui;

		[Header("Fonts")]
		public Font FontMain;
		public Font FontTitles;

		[Header("Materials and particles")]
		public MaterialContainer Materials;
		public ParticlePrefabs Particles;

		[Header("Prefabs")]
		public GameObject PrefabSkydome;
		public GameObject PrefabPlanetSelectionScene;
		public GameObject PrefabSignpostTextScene;
		public GameObject PrefabHumanAnimations;
		public GameObject PrefabBlinkingLight;
		public GameObject PrefabCable;
		public GameObject PrefabCableJoint;
		public GameObject PrefabCorridorDoor;
		// Corridor parts, one per size index.
		public GameObject[] PrefabCorridorBase;
		public GameObject[] PrefabCorridorFloor;
		public GameObject[] PrefabCorridorTranslucent;
		public GameObject[] PrefabCorridorJoint;
		public GameObject[] PrefabCorridorJointBase;
		public GameObject[] PrefabCorridorFrame;
		public GameObject[] PrefabCorridorFrameBase;
		public GameObject[] PrefabPathFloor;
		/// <summary>
		/// PrefabMeteors is an array of meteor prefabs, while the near and far sound-effect prefabs
		/// below are single objects.
		/// </summary>
		public GameObject[] PrefabMeteors;
		public GameObject PrefabMeteorSoundEffectsNear;
		public GameObject PrefabMeteorSoundEffectsFar;

		// The processed icons, for code that doesn't hold the registry.
		public static class StaticIcons
		{
			/// <summary>
			/// Every getter calls getInstance, so the first icon read anywhere creates and prepares
			/// the registry; each read goes back to the Icons field and returns whatever it holds
			/// after processing.
			/// </summary>
			public static Texture2D Water { get { return getInstance().Icons.Water; } }
			public static Texture2D Death { get { return getInstance().Icons.Death; } }
			public static Texture2D Help { get { return getInstance().Icons.Help; } }
			public static Texture2D PowerStorage { get { return getInstance().Icons.PowerStorage; } }
			public static Texture2D Male { get { return getInstance().Icons.Male; } }
			public static Texture2D OxygenConsumption { get { return getInstance().Icons.OxygenConsumption; } }
			public static Texture2D PowerConsumption { get { return getInstance().Icons.PowerConsumption; } }
			public static Texture2D WaterConsumption { get { return getInstance().Icons.WaterConsumption; } }
			public static Texture2D MessageAlert { get { return getInstance().Icons.MessageAlert; } }
			public static Texture2D Security { get { return getInstance().Icons.Security; } }
			public static Texture2D Cancel { get { return getInstance().Icons.Cancel; } }
			public static Texture2D Trade { get { return getInstance().Icons.Trade; } }
			public static Texture2D Bot { get { return getInstance().Icons.Bot; } }
			public static Texture2D DeadEnd { get { return getInstance().Icons.DeadEnd; } }
			public static Texture2D BuildInterior { get { return getInstance().Icons.BuildInterior; } }
			public static Texture2D PowerGeneration { get { return getInstance().Icons.PowerGeneration; } }
			public static Texture2D OxygenGeneration { get { return getInstance().Icons.OxygenGeneration; } }
			public static Texture2D Build { get { return getInstance().Icons.Build; } }
			public static Texture2D Condition { get { return getInstance().Icons.Condition; } }
			public static Texture2D PriorityUp { get { return getInstance().Icons.PriorityUp; } }
			public static Texture2D Morale { get { return getInstance().Icons.Morale; } }
			public static Texture2D Day { get { return getInstance().Icons.Day; } }
			public static Texture2D Connection { get { return getInstance().Icons.Connection; } }
			public static Texture2D Milestone { get { return getInstance().Icons.Milestone; } }
			public static Texture2D Back { get { return getInstance().Icons.Back; } }
			public static Texture2D Stats { get { return getInstance().Icons.Stats; } }
			public static Texture2D Oxygen { get { return getInstance().Icons.Oxygen; } }
			public static Texture2D LandingPermissions { get { return getInstance().Icons.LandingPermissions; } }
			public static Texture2D Intruder { get { return getInstance().Icons.Intruder; } }
			public static Texture2D PowerGrid { get { return getInstance().Icons.PowerGrid; } }
			public static Texture2D WaterGrid { get { return getInstance().Icons.WaterGrid; } }
			public static Texture2D WaterGeneration { get { return getInstance().Icons.WaterGeneration; } }
			public static Texture2D Meteor { get { return getInstance().Icons.Meteor; } }
			public static Texture2D SlowProduction { get { return getInstance().Icons.SlowProduction; } }
			public static Texture2D FastProduction { get { return getInstance().Icons.FastProduction; } }
			public static Texture2D Unoperated { get { return getInstance().Icons.Unoperated; } }
			public static Texture2D Wind { get { return getInstance().Icons.Wind; } }
			public static Texture2D Tech { get { return getInstance().Icons.Tech; } }
			public static Texture2D Charts { get { return getInstance().Icons.Charts; } }
			public static Texture2D Camera { get { return getInstance().Icons.Camera; } }
			public static Texture2D Recycle { get { return getInstance().Icons.Recycle; } }
			public static Texture2D Edit { get { return getInstance().Icons.Edit; } }
			public static Texture2D Enable { get { return getInstance().Icons.Enable; } }
			public static Texture2D Disable { get { return getInstance().Icons.Disable; } }
			public static Texture2D Lock { get { return getInstance().Icons.Lock; } }
			public static Texture2D Unlock { get { return getInstance().Icons.Unlock; } }
			public static Texture2D PriorityDown { get { return getInstance().Icons.PriorityDown; } }
			public static Texture2D RenderTopsOn { get { return getInstance().Icons.RenderTopsOn; } }
			public static Texture2D RenderTopsOff { get { return getInstance().Icons.RenderTopsOff; } }
			public static Texture2D EvolutionDown { get { return getInstance().Icons.EvolutionDown; } }
			public static Texture2D EvolutionUp { get { return getInstance().Icons.EvolutionUp; } }
			public static Texture2D Visitor { get { return getInstance().Icons.Visitor; } }
			public static Texture2D Health { get { return getInstance().Icons.Health; } }
			public static Texture2D Food { get { return getInstance().Icons.Food; } }
			public static Texture2D Sleep { get { return getInstance().Icons.Sleep; } }
			public static Texture2D Night { get { return getInstance().Icons.Night; } }
			public static Texture2D Prestige { get { return getInstance().Icons.Prestige; } }
		}

		/// <summary>
		/// Lazily creates the single registry: on the first call, or after the instance was
		/// destroyed, it loads the prefab, instantiates it, takes its ResourceList component and
		/// runs the one-time setup; later calls return the cached component.
		/// </summary>
		public static ResourceList getInstance()
		{
			if(mInstance == null)
			{
				// Instantiate makes a copy of the loaded prefab in the scene and GetComponent
				// takes this class's component from it; mInstance is assigned before the setup
				// calls run.
				mInstance = Object.Instantiate<GameObject>(ResourceUtil.loadPrefab("Prefabs/Misc/PrefabResourceList")).GetComponent<ResourceList>();
				// Ui is loaded before Icons are processed; both happen once per created instance
				// and never on later calls.
				mInstance.Ui.load();
				mInstance.Icons.process();
			}

			// Returned whether just created or cached, so callers share the same component until
			// it is destroyed.
			return mInstance;
		}

		/// <summary>
		/// A static helper that loads a texture by path through ResourceUtil without touching
		/// mInstance, so calling it does not create the registry.
		/// </summary>
		public static Texture2D loadTexture(string path)
		{
			return ResourceUtil.load<Texture2D>(path);
		}
	}
}
