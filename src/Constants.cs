using UnityEngine;

namespace Planetbase
{
	//! Constant or enumeration helpers.
	public class Constants
	{
		//! Layer ignored by raycasts.
		public const int LayerIgnoreRaycasts = 2;
		//! Terrain.
		public const int LayerTerrain = 8;
		//! Meteors.
		public const int LayerMeteor = 9;
		//! Resources and resource carriers.
		public const int LayerResources = 10;
		//! Constructions.
		public const int LayerConstructions = 11;
		//! Interior floors.
		public const int LayerInteriorFloors = 12;
		//! Props.
		public const int LayerProps = 13;
		//! Colonists and other mobile characters.
		public const int LayerCharacters = 14;
		//! Components.
		public const int LayerComponents = 15;
		//! Ships.
		public const int LayerShips = 16;
		//! Characters on the exterior.
		public const int LayerExteriorCharacters = 17;
		//! Rendering the skydome.
		public const int LayerSkydome = 18;
		//! Rendering rocks on the terrain.
		public const int LayerTerrainRocks = 19;
		//! Backdrops.
		public const int LayerBackdrops = 20;
		//! Text rendering.
		public const int LayerTextRendering = 21;
		//! Exterior floors.
		public const int LayerExteriorFloors = 22;
		//! Mask for terrain.
		public const int LayerMaskTerrain = 1 << Constants.LayerTerrain;
		//! Mask for resources and resource carriers.
		public const int LayerMaskResources = 1 << Constants.LayerResources;
		//! Mask for constructions.
		public const int LayerMaskConstructions = 1 << Constants.LayerConstructions;
		//! Mask for interior floors.
		public const int LayerMaskInteriorFloors = 1 << Constants.LayerInteriorFloors;
		//! Mask for props.
		public const int LayerMaskProps = 1 << Constants.LayerProps;
		//! Mask for Colonists.
		public const int LayerMaskColonists = 1 << Constants.LayerCharacters;
		//! Mask for components.
		public const int LayerMaskComponents = 1 << Constants.LayerComponents;
		//! Mask for ships.
		public const int LayerMaskShips = 1 << Constants.LayerShips;
		//! Mask for rendering the skydome.
		public const int LayerMaskSkydome = 1 << Constants.LayerSkydome;
		//! Mask for rendering rocks on the terrain.
		public const int LayerMaskRocks = 1 << Constants.LayerTerrainRocks;
		//! Mask for text rendering.
		public const int LayerMaskTextRendering = 1 << Constants.LayerTextRendering;
		//! Mask for exterior floors.
		public const int LayerMaskExteriorFloors = 1 << Constants.LayerExteriorFloors;

		//! Background render queue.
		public const int RenderQueueBackground = 1000;
		//! For opaque geometry.
		public const int RenderQueueGeometry = 2000;
		//! For alpha-blended geometry.
		public const int RenderQueueAlpha = 3000;
		//! For overlay.
		public const int RenderQueueOverlay = 4000;

		//! Tooltip tag for build options.
		public const string TooltipTagBuild = "(Build)";

		//! Unity tag indicating a default object.
		public const string TagUntagged = "Untagged";

		//! Unity tag indicating an anchor point.
		public const string TagAnchorPoint = "AnchorPoint";

		//! Unity tag indicating a transition point for characters.
		public const string TagTransitionPoint = "TransitionPoint";

		//! Unity tag of opaque dome materials.
		public const string TagDomeOpaque = "DomeOpaque";
		//! Unity tag of translucent dome materials.
		public const string TagDomeTranslucent = "DomeTranslucent";
		//! Unity tag of opaque static dome materials.
		public const string TagDomeStatic = "DomeStatic";
		//! Unity tag of translucent static dome materials.
		public const string TagDomeStaticTranslucent = "DomeStaticTranslucent";
		//! Unity tag of dome bases.
		public const string TagDomeBase = "DomeBase";
		//! Unity tag of dome floors.
		public const string TagDomeFloor = "DomeFloor";
		//! Unity tag of dome props.
		public const string TagDomeProp = "DomeProp";
		//! Unity tag of mobile objects under the dome.
		public const string TagDomeMobile = "DomeMobile";
		//! Unity tag of panel objects.
		public const string TagDomePanel = "DomePanel";
		//! Unity tag of gauges.
		public const string TagGauge = "Gauge";
		//! Unity tag of tanks.
		public const string TagTank = "Tank";

		//! Unity tag of root objects.
		public const string TagRootObject = "RootObject";
		//! Unity tag of Colonist body components.
		public const string TagCharacterBody = "CharacterBody";
		//! Unity tag of Colonist exoskeleton components.
		public const string TagCharacterExoskeleton = "CharacterExoskeleton";
		//! Unity tag of Colonist torso components.
		public const string TagCharacterTorso = "CharacterTorso";
		//! Unity tag of Ship engines.
		public const string TagShipEngine = "ShipEngine";
		//! Unity tag of Ship engine particles.
		public const string TagShipEngineParticles = "ShipEngineParticles";
		//! Unity tag of Colony engine particles.
		public const string TagShipColonyEngineParticles = "ShipColonyEngineParticles";

		// Unity tags of heads.
		public const string TagHeadWhite = "HeadWhite";
		public const string TagHeadBlack = "HeadBlack";
		public const string TagHeadAsian = "HeadAsian";

		//! Unity tag indicating planet objects.
		public const string TagPlanet = "Planet";
		//! Unity tag indicating atmosphere objects.
		public const string TagAtmosphere = "Atmosphere";
		//! Unity tag indicating resource point objects.
		public const string TagResourcePoint = "ResourcePoint";
		//! Unity tag of selection objects.
		public const string TagSelectionObject = "SelectionObject";
		//! Unity tag of particle points.
		public const string TagParticlePoint = "ParticlePoint";
		//! Unity tag of video screens.
		public const string TagVideoScreen = "VideoScreen";
		//! Unity tag of sign anchors.
		public const string TagSignAnchor = "SignAnchor";
		//! Unity tag of a tree.
		public const string TagTree = "Tree";

		//! Input axis for zoom.
		public const string AxisZoom = "Zoom";
		//! Input axis for alternative zoom.
		public const string AxisZoomAlt = "ZoomAlt";
		//! Input axis for horizontal movement.
		public const string AxisHorizontal = "Horizontal";
		//! Input axis for vertical movement.
		public const string AxisVertical = "Vertical";

		//! Larger option in various GUIs.
		public const KeyCode KeyLarger = KeyCode.R;
		//! Smaller option in various GUIs.
		public const KeyCode KeySmaller = KeyCode.F;

		//! Domes are rendered within this distance from the camera.
		public const float RenderDomesDistance = 90;
		//! Resources are rendered within this distance from the camera.
		public const float RenderResourcesDistance = 150;
		//! Characters are rendered within this distance from the camera.
		public const float RenderCharactersDistance = 110;
		//! Exterior characters are rendered within this distance from the camera.
		public const float RenderExteriorCharactersDistance = 250;
		//! Components are rendered within this distance from the camera.
		public const float RenderComponentsDistance = 115;
		//! Props are rendered within this distance from the camera.
		public const float RenderPropsDistance = 200;
		//! Interior floors are rendered within this distance from the camera.
		public const float RenderInteriorFloorsDistance = 210;
		//! Terrain rocks are rendered within this distance from the camera.
		public const float RenderTerrainRocksDistance = 500;

		//! Ship permissions keyboard shortcut.
		public const KeyCode ShortcutLandingPermissions = KeyCode.F5;
		//! Security controls keyboard shortcut.
		public const KeyCode ShortcutSecurityControls = KeyCode.F6;
		//! Manufacturing limits keyboard shortcut.
		public const KeyCode ShortcutManufacturingLimits = KeyCode.F7;

		public static string locationToString(Location location)
		{
			if(location == Location.Interior)
				return StringList.get("interior");
			if(location == Location.Exterior)
				return StringList.get("exterior");
			return "Unknown";
		}
	}
}
