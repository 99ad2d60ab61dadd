/*
 * Drives the main camera through three modes, checked in each update: a running cinematic, then a
 * timed transition between two transforms, and otherwise the player's controls. Before each scene
 * the reset helpers clear the cinematic, the transition, the focus and the zoom lock. A focus
 * remembers the view it left, so unfocus can return to it. The controls keep their own height
 * above the floor, read again from the camera whenever they take over, and they derive the pitch
 * from that height. The camera object is found through Camera.main, and its position and
 * orientation are saved as XML.
 */
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	// Owns the main camera: the logo, title and game set-ups, the player's controls in game, transitions, focus and cinematics.
	public class CameraManager : Singleton<CameraManager>
	{
		private const float MinHeight = 10.0f;
		private const float MaxHeight = 90.0f;
		private const float MinPitch = 30.0f;		// Pitch at the lowest height, in degrees
		private const float MaxPitch = 65.0f;		// Pitch at the highest height
		private const float PanSpeed = 20.0f;
		private const float RotationSpeed = 90.0f;
		private const float MouseRotationSpeed = 0.25f;
		private const float MaxDistanceFromCenter = 450.0f;
		/// <summary>
		/// Height from which the floor under a point is searched for; getHeight and the controls
		/// measure heights from the floor found there.
		/// </summary>
		private const float FloorSearchHeight = 75.0f;
		/// <summary>
		/// Seconds taken by scroll, focus and unfocus transitions.
		/// </summary>
		private const float TransitionTime = 0.75f;
		private const float FieldOfView = 60.0f;
		private const float TitleNearClipPlane = 0.1f;
		private const float GameNearClipPlane = 0.5f;
		private const float FarClipPlane = 4000.0f;

		private GameObject mCamera;
		private Cinematic mCinematic;
		private SimpleTransform mTransitionSource;
		private SimpleTransform mTransitionTarget;
		/// <summary>
		/// Elapsed and total seconds of the running transition. Their ratio, clamped to 0..1,
		/// drives the interpolation.
		/// </summary>
		private float mTransitionTime;
		private float mTransitionDuration;
		/// <summary>
		/// The view before the first focusOnPosition. It is kept through later focuses, so unfocus
		/// goes back to the original view.
		/// </summary>
		private SimpleTransform mUnfocusedTransform;
		private bool mZoomLocked;
		private bool mAntiAliasingEnabled;

		// Player controls: height above the floor, taken from the camera whenever the controls take over again
		private bool mControlling;
		private float mHeight;
		private Vector3 mLastMousePosition;

		public GameObject getCamera()
		{
			if (mCamera == null)
			{
				// The camera object is kept once found, and Camera.main is looked up only while
				// none is held.
				mCamera = Camera.main.gameObject;
			}
			return mCamera;
		}

		public Transform getTransform()
		{
			return getCamera().transform;
		}

		public Vector3 getPosition()
		{
			return getTransform().position;
		}

		public Vector3 getDirection()
		{
			return getTransform().forward;
		}

		public void setCameraTransform(SimpleTransform transform)
		{
			transform.apply(getTransform());
		}

		public void onLogoStart()
		{
			reset(TitleNearClipPlane);
			getCamera().GetComponent<Camera>().backgroundColor = Color.black;
		}

		public void onTitleScene()
		{
			reset(TitleNearClipPlane);
		}

		public void onNewGame()
		{
			reset(GameNearClipPlane);
			// A new game starts over the terrain centre at half the maximum height (45), with
			// heading 0.
			setCameraTransform(calculateViewTransform(TerrainGenerator.getInstance().getCenter(), MaxHeight * 0.5f, 0.0f));
		}

		public void onGameStart()
		{
			// resetSettings sets the near clip plane back to the game value, replacing the title's
			// 0.1.
			resetSettings();
			onQualityChanged();
		}

		// Stops whatever the camera was doing and puts it at the origin.
		private void reset(float nearClipPlane)
		{
			mCinematic = null;
			mTransitionTarget = null;
			mUnfocusedTransform = null;
			mZoomLocked = false;
			mControlling = false;
			setCameraTransform(new SimpleTransform(Vector3.zero, Quaternion.identity));
			resetSettings();
			// resetSettings has just set the game near clip plane, so the requested one has to be
			// applied after it.
			setNearClipPlane(nearClipPlane);
		}

		public void resetSettings()
		{
			Camera camera = getCamera().GetComponent<Camera>();
			camera.fieldOfView = FieldOfView;
			camera.nearClipPlane = GameNearClipPlane;
			camera.farClipPlane = FarClipPlane;
		}

		public void setNearClipPlane(float distance)
		{
			getCamera().GetComponent<Camera>().nearClipPlane = distance;
		}

		public void onQualityChanged()
		{
			// Small objects are culled earlier on lower quality levels
			float factor = ExtraQualitySettings.getQualityLevelSettings().LayerDistanceFactor;
			// One distance for each of Unity's 32 layers. Layers left at 0 are culled at the far
			// clip plane.
			float[] distances = new float[32];
			distances[Constants.LayerResources] = Constants.RenderResourcesDistance * factor;
			distances[Constants.LayerCharacters] = Constants.RenderCharactersDistance * factor;
			distances[Constants.LayerExteriorCharacters] = Constants.RenderExteriorCharactersDistance * factor;
			distances[Constants.LayerComponents] = Constants.RenderComponentsDistance * factor;
			distances[Constants.LayerProps] = Constants.RenderPropsDistance * factor;
			distances[Constants.LayerInteriorFloors] = Constants.RenderInteriorFloorsDistance * factor;
			distances[Constants.LayerTerrainRocks] = Constants.RenderTerrainRocksDistance * factor;
			getCamera().GetComponent<Camera>().layerCullDistances = distances;

			// A new quality level brings its own anti-aliasing, so the player's choice is applied again
			setAntiAliasingEnabled(mAntiAliasingEnabled);
		}

		public void setAntiAliasingEnabled(bool enabled)
		{
			mAntiAliasingEnabled = enabled;
			// 4× multisampling when enabled, none otherwise.
			QualitySettings.antiAliasing = enabled ? 4 : 0;
		}

		public void setCinematic(Cinematic cinematic)
		{
			// A new cinematic takes over from any transition; ending one keeps the transition it may have started
			if (cinematic != null)
			{
				mTransitionTarget = null;
			}
			mCinematic = cinematic;
		}

		public Cinematic getCinematic()
		{
			return mCinematic;
		}

		public bool isCinematic()
		{
			return mCinematic != null;
		}

		// Moves the camera to the target over the given time (at once for 0).
		public void transition(SimpleTransform target, float time)
		{
			// A zero or negative time also cancels any transition under way.
			if (time <= 0.0f)
			{
				mTransitionTarget = null;
				setCameraTransform(target);
			}
			else
			{
				// The transition starts from the camera's current transform, so one started during
				// another continues from where the camera is.
				mTransitionSource = new SimpleTransform(getTransform());
				mTransitionTarget = target;
				mTransitionTime = 0.0f;
				mTransitionDuration = time;
			}
		}

		public bool isTransitioning()
		{
			return mTransitionTarget != null;
		}

		public void lookAtColonyShip(Selectable colonyShip, float time)
		{
			// Keeps the current heading and looks from a height of 0.3 × 90 = 27.
			transition(calculateViewTransform(colonyShip.getPosition(), MaxHeight * 0.3f, getTransform().rotation.eulerAngles.y), time);
		}

		// Centers the view on a position, keeping height and heading.
		public void scrollToPosition(Vector3 position)
		{
			// The height is measured above the floor under the camera; calculateViewTransform then
			// clamps it to 10..90.
			transition(calculateViewTransform(position, getHeight(getPosition()), getTransform().rotation.eulerAngles.y), TransitionTime);
		}

		public void focusOnPosition(Vector3 position, float distance)
		{
			// Only the first focus records the view, so repeated focuses still unfocus back to it.
			if (mUnfocusedTransform == null)
			{
				mUnfocusedTransform = new SimpleTransform(getTransform());
			}
			SimpleTransform target = new SimpleTransform(getTransform());
			target.focusOn(position, distance);
			transition(target, TransitionTime);
		}

		public void unfocus()
		{
			if (mUnfocusedTransform != null)
			{
				transition(mUnfocusedTransform, TransitionTime);
				// Cleared, so a second unfocus without a new focus does nothing.
				mUnfocusedTransform = null;
			}
		}

		public void lockZoom()
		{
			mZoomLocked = true;
		}

		public void unlockZoom()
		{
			mZoomLocked = false;
		}

		public bool isSoundInRange(SoundDefinition sound, Vector3 position)
		{
			float maxDistance = sound.getMaxDistance();
			// Squared distances avoid a square root. A point exactly at the maximum distance
			// counts as out of range.
			return (position - getPosition()).sqrMagnitude < maxDistance * maxDistance;
		}

		public void update(float timeStep)
		{
			if (mCinematic != null)
			{
				// The cinematic runs before the transition, so a transition it starts moves the
				// camera in the same frame. Clearing mControlling makes the controls read the
				// height again when they resume.
				mCinematic.update(timeStep);
				mControlling = false;
			}

			if (mTransitionTarget != null)
			{
				mTransitionTime += timeStep;
				float t = Mathf.Clamp01(mTransitionTime / mTransitionDuration);
				SimpleTransform current = new SimpleTransform();
				// Smoothstep easing 3t² − 2t³: t = 0.25 gives 0.15625 and t = 0.5 gives 0.5, so
				// the move starts and ends slowly.
				current.interpolate(mTransitionSource, mTransitionTarget, t * t * (3.0f - 2.0f * t));
				setCameraTransform(current);
				// At t = 1 the camera has been set exactly on the target before the transition is
				// cleared.
				if (t >= 1.0f)
				{
					mTransitionTarget = null;
				}
				mControlling = false;
			}
			else if (mCinematic == null)
			{
				// The controls run only when neither a transition nor a cinematic is active.
				updateControls(timeStep);
			}
		}

		public void fixedUpdate(float timeStep)
		{
			if (mCinematic != null)
			{
				mCinematic.fixedUpdate(timeStep);
			}
		}

		// Keyboard pans (horizontal/vertical axes), Q/E or the middle mouse button turn, the mouse wheel changes the height.
		private void updateControls(float timeStep)
		{
			Transform transform = getTransform();
			Vector3 position = transform.position;
			Vector3 angles = transform.rotation.eulerAngles;
			// Euler angles come as 0..360. A pitch of 350 becomes −10, so the pitch difference
			// added below applies correctly.
			if (angles.x > 180.0f)
			{
				angles.x -= 360.0f;
			}
			if (!mControlling)
			{
				// On the first controlled frame the height comes from where the camera is, clamped
				// to 10..90, so control starts from the current view.
				mHeight = Mathf.Clamp(getHeight(position), MinHeight, MaxHeight);
				mControlling = true;
			}

			float heading = angles.y;
			if (Input.GetKey(KeyCode.Q))
			{
				heading -= RotationSpeed * timeStep;
			}
			if (Input.GetKey(KeyCode.E))
			{
				heading += RotationSpeed * timeStep;
			}
			if (Input.GetMouseButton(2))
			{
				// Each pixel of horizontal mouse travel turns the camera by 0.25 degrees. The last
				// position is stored every frame, so a fresh press starts with no jump.
				heading += (Input.mousePosition.x - mLastMousePosition.x) * MouseRotationSpeed;
			}
			mLastMousePosition = Input.mousePosition;

			// Zooming tilts the camera along with the height
			float pitch = angles.x;
			if (!mZoomLocked)
			{
				// A wheel step (0.1) takes a fifth off or adds a fifth to the height
				float zoom = Mathf.Clamp(Input.GetAxisRaw(Constants.AxisZoom) * 2.0f, -0.5f, 0.5f);
				// For example, height 50 with a zoom of 0.2 becomes 40. The ±0.5 clamp limits one
				// frame to halving the height or adding half of it.
				float height = Mathf.Clamp(mHeight * (1.0f - zoom), MinHeight, MaxHeight);
				// Only the change of the height-to-pitch map is added, so any pitch offset the
				// camera already had is kept. Going from 50 to 40 lowers the pitch by 35 × 10 / 80
				// = 4.375 degrees.
				pitch += getPitch(height) - getPitch(mHeight);
				mHeight = height;
			}

			Vector3 move = Quaternion.Euler(0.0f, heading, 0.0f) * new Vector3(Input.GetAxisRaw(Constants.AxisHorizontal), 0.0f, Input.GetAxisRaw(Constants.AxisVertical));
			// Panning gets faster with height: at height 40 a full axis moves 20 + 40 = 60 units a
			// second.
			position += move * (PanSpeed + mHeight) * timeStep;

			// Stay over the playable area
			Vector3 center = TerrainGenerator.getInstance().getCenter();
			Vector3 offset = new Vector3(position.x - center.x, 0.0f, position.z - center.z);
			// The limit is a circle of radius 450 around the terrain centre, on the horizontal
			// plane only; the height is left alone.
			if (offset.magnitude > MaxDistanceFromCenter)
			{
				offset = offset.normalized * MaxDistanceFromCenter;
				position = new Vector3(center.x + offset.x, position.y, center.z + offset.z);
			}

			Vector3 floor;
			PhysicsUtil.findFloor(new Vector3(position.x, FloorSearchHeight, position.z), out floor);
			// The height follows the floor smoothly. Each frame closes timeStep × 5 of the gap,
			// and all of it once timeStep reaches 0.2.
			position.y = Mathf.Lerp(position.y, floor.y + mHeight, Mathf.Clamp01(timeStep * 5.0f));

			transform.position = position;
			transform.rotation = Quaternion.Euler(pitch, heading, 0.0f);
		}

		private float getHeight(Vector3 position)
		{
			Vector3 floor;
			PhysicsUtil.findFloor(new Vector3(position.x, FloorSearchHeight, position.z), out floor);
			// Height above the floor under the position, not above zero.
			return position.y - floor.y;
		}

		private float getPitch(float height)
		{
			// Linear from 30° at height 10 to 65° at height 90, so height 50 gives 47.5.
			// Mathf.Lerp clamps outside that range.
			return Mathf.Lerp(MinPitch, MaxPitch, (height - MinHeight) / (MaxHeight - MinHeight));
		}

		// A view from the given height and heading with the target in the center.
		private SimpleTransform calculateViewTransform(Vector3 target, float height, float heading)
		{
			height = Mathf.Clamp(height, MinHeight, MaxHeight);
			float pitch = getPitch(height);
			Quaternion rotation = Quaternion.Euler(pitch, heading, 0.0f);
			// Steps back along the flat heading by height / tan(pitch) so that the view ray meets
			// the target. At height 10 and pitch 30° that is about 17.3 units back.
			Vector3 position = target - (rotation * Vector3.forward).flatDirection() * height / Mathf.Tan(pitch * Mathf.Deg2Rad);
			position.y = target.y + height;
			return new SimpleTransform(position, rotation);
		}

		public void serialize(XmlNode rootNode, string name)
		{
			XmlNode node = Serialization.createNode(rootNode, name, null);
			Serialization.serializeVector3(node, "position", getPosition());
			Serialization.serializeQuaternion(node, "orientation", getTransform().rotation);
		}

		public void deserialize(XmlNode node)
		{
			setCameraTransform(new SimpleTransform(Serialization.deserializeVector3(node["position"]), Serialization.deserializeQuaternion(node["orientation"])));
			// The controls read their height from the loaded position again on their next frame.
			mControlling = false;
		}
	}
}
