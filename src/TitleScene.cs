/*
 * Builds and animates the 3D title backdrop. create instantiates the current planet's title
 * prefab, finds its named marker objects, sets up the light, starts the ship's engine particles
 * and switches the music. destroy removes the instance and the particles. update drifts the
 * camera, sways the ship, pushes the sun position into the materials of all child renderers, and
 * cycles planets on PageDown by calling destroy and then create. Marker positions are converted to
 * screen pixels for GameStateTitle, and updateOffset is the shared easing both sides use to slide
 * panels in.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Planetbase
{
	// Controller for the title scene animation.
	public class TitleScene : Singleton<TitleScene>
	{
		public void create()
		{
			// The left panels start a quarter of the screen width off to the left, and update
			// eases this offset to zero.
			mLeftOffset = Screen.width * 0.25f;

			Light light = MainLight.getInstance().getLightComponent();
			RenderSettings.fog = false;

			RenderSettings.ambientLight = Color.black;
			light.color = Color.white;
			light.intensity = 0.9f;
			light.shadows = LightShadows.Hard;
			Planet planet = PlanetManager.getCurrentPlanet();
			mSceneObject = Object.Instantiate(planet.getDefinition().TitleScene);
			mSceneObject.name = "TitleScene";
			// Each marker name must exist in the prefab. A missing marker is logged and stored as
			// null.
			mSunPosPlanet = findNamed("SunPosPlanet");
			mShip = findNamed("MenuShip");
			mSunPosShip = findNamed("SunPosShip");
			mTitleLocation = findNamed("TitleLocation");
			mMenuLocation = findNamed("MenuLocation");
			mSettingsLocation = findNamed("SettingsLocation");
			CameraManager.getInstance().onTitleScene();

			mEngineParticles = new List<ParticleSystemData>();
			ColonyShip.addColonyEngineParticles(mShip, mEngineParticles);
			int engineParticleCount = mEngineParticles.Count;
			// Emission is switched on for every engine particle system added for the ship.
			for (int i = 0; i < engineParticleCount; ++i)
			{
				mEngineParticles[i].setEmissionEnabled(true);
			}

			MusicManager.getInstance().onTitle();
		}
		private GameObject findNamed(string name)
		{
			GameObject gameObject = mSceneObject.findNamedObject(name);
			if (gameObject == null)
			{
				Debug.LogError("Could not find object in menu: " + name);
			}
			return gameObject;
		}
		public override void destroy()
		{
			if (mSceneObject != null)
			{
				Object.Destroy(mSceneObject);
				mSceneObject = null;
			}
			// Each particle system collected by create is handed to ParticleManager for
			// destruction. create builds a new list on its next call.
			int engineParticleCount = mEngineParticles.Count;
			for (int i = 0; i < engineParticleCount; ++i)
			{
				ParticleManager.getInstance().destroy(mEngineParticles[i]);
			}
		}
		// Get the title location transformed to 2D screen space.
		public Vector2 getTitleLocation()
		{
			return getLocation(mTitleLocation.transform);
		}
		// Get the menu location transformed to 2D screen space.
		public Vector2 getMenuLocation()
		{
			return getLocation(mMenuLocation.transform);
		}
		// Get the settings location transformed to 2D screen space.
		public Vector2 getSettingsLocation()
		{
			return getLocation(mSettingsLocation.transform);
		}
		private Vector2 getLocation(Transform transform)
		{
			// The marker's x and y are read as coordinates in -1..1. y is negated because GUI y
			// grows downward, then both are mapped to 0..1 and scaled to pixels. For example,
			// (0.5, 0.2) on 1920x1080 gives (0.75, 0.4), which is (1440, 432).
			var location = new Vector2(transform.position.x, -transform.position.y);
			location *= 0.5f;
			location += new Vector2(0.5f, 0.5f);
			location = Vector2.Scale(location, new Vector2(Screen.width, Screen.height));
			return location;
		}
		public void onGui()
		{
			if (Input.GetKey(KeyCode.Space))
			{
				return;
			}
			TitleTextures textures = ResourceList.getInstance().Title;

			// top-left background
			var textureTopLeft = textures.BackgroundTopLeft;
			float topLeftHeightAdjust = Screen.height * textureTopLeft.height / 1080.0f;
			// The panel is drawn at -mLeftOffset, so it slides in from the left edge. The width
			// keeps the texture's aspect ratio.
			GUI.DrawTexture(new Rect(-mLeftOffset, 0.0f, topLeftHeightAdjust * textureTopLeft.width / textureTopLeft.height, topLeftHeightAdjust), textureTopLeft);

			// bottom-left background
			var textureBottomLeft = textures.BackgroundBottomLeft;
			float bottomLeftHeightAdjust = Screen.height * textureBottomLeft.height / 1080.0f;
			GUI.DrawTexture(new Rect(-mLeftOffset, Screen.height - bottomLeftHeightAdjust, bottomLeftHeightAdjust * textureBottomLeft.width / textureBottomLeft.height, bottomLeftHeightAdjust), textureBottomLeft);

			// version number
			var guiStyle = Singleton<GuiStyles>.getInstance().getLabelStyle(FontSize.Normal, FontStyle.Normal, TextAnchor.UpperLeft, FontType.Normal);
			GUIContent label = new GUIContent(Definitions.VersionNumber);
			var dimensions = guiStyle.CalcSize(label);
			// The version text is measured with CalcSize, so it sits 3 px from the bottom-right
			// corner.
			GUI.Label(new Rect(Screen.width - dimensions.x - 3, Screen.height - dimensions.y - 3, 200, 100), label, guiStyle);
		}
		public void update(float timeStep)
		{
			// The passed time step is replaced by the smoothed frame time, capped at 0.1 s.
			timeStep = Mathf.Min(Time.smoothDeltaTime, 0.1f);

			// update light source position
			mTime += timeStep;
			var renderComponents = mSceneObject.GetComponentsInChildren<Renderer>();
			foreach (var renderer in renderComponents)
			{
				// The sun position is set on sharedMaterial, so every renderer using that material
				// sees the change.
				Material material = renderer.sharedMaterial;
				material.SetVector(ShaderProperty.SunPos, mSunPosPlanet.transform.position);
			}
			// The light points from the ship's sun marker toward the world origin.
			MainLight.getInstance().getGameObject().transform.forward = -mSunPosShip.transform.position.normalized;

			var planetManager = Singleton<PlanetManager>.getInstance();

			// change planet at key press
			if (Input.GetKeyUp(KeyCode.PageDown))
			{
				// The planet index wraps to 0 after the last planet; with three planets, index 2
				// goes to 0. The scene is then rebuilt for the new planet.
				planetManager.setCurrentPlanetIndex((planetManager.getCurrentPlanetIndex() + 1) % TypeList<Planet, PlanetList>.getCount());
				destroy();
				create();
			}
			GameObject camera = CameraManager.getInstance().getCamera();
			var cameraComponent = camera.GetComponent<Camera>();
			// The camera moves on the path x = sin t, y = cos(t/2), and the field of view
			// oscillates between 55 and 65 degrees.
			camera.transform.position = new Vector3(Mathf.Sin(mTime), Mathf.Cos(mTime * 0.5f), 0.0f);
			cameraComponent.fieldOfView = 60.0f - Mathf.Sin(mTime * 0.25f) * 5;
			// The ship sways up to 5 degrees on each axis, at different rates.
			mShip.transform.localRotation = Quaternion.Euler(Mathf.Sin(mTime * 0.3f) * 5.0f, Mathf.Cos(mTime * 0.5f) * 5.0f, Mathf.Sin(mTime * 0.4f) * 5.0f);
			updateOffset(ref mLeftOffset);
		}
		public void updateOffset(ref float offset)
		{
			if (offset > 0)
			{
				// Speed in pixels per second is a tenth of the screen width plus the offset capped
				// at a quarter of the screen height. For example, on 1920x1080 with offset 480
				// this is 192 + 270 = 462 px/s, about 7.7 px per 1/60 s frame. The clamp below
				// stops the offset at 0.
				offset -= Mathf.Min(Time.smoothDeltaTime, 0.1f) * (Screen.width * 0.1f + Mathf.Clamp(offset, 0.0f, Screen.height * 0.25f));
				if (offset < 0.0f)
				{
					offset = 0.0f;
				}
			}
		}
		private float mLeftOffset;
		private float mTime;
		private Material mPlanetMaterial;
		private GameObject mShip;
		private GameObject mSceneObject;
		private GameObject mSunPosPlanet;
		private GameObject mSunPosShip;
		private GameObject mTitleLocation = null;
		private GameObject mMenuLocation = null;
		private GameObject mSettingsLocation = null;
		private List<ParticleSystemData> mEngineParticles;
	}
}
