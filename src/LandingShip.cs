/*
 * Drives a lander through a fixed cycle: it descends from a randomized point above its target
 * module, opens its door, waits, closes the door, takes off and then removes itself. update
 * dispatches on mState each frame, and setState resets mStateTime and fires the matching on* hook,
 * which subclasses can extend. Flight uses a small local-frame physics model: control methods set
 * mThrust and mRotationThrust, updateFlight integrates them into mVelocity and the transform, and
 * updateEngines tilts the engine nozzles to match. Instances are built either by create<T> (init
 * then postInit) or from XML (deserialize then postInit), so postInit has to work from either
 * starting point.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Planetbase
{
	public abstract class LandingShip : Ship
	{
		/// <summary>
		/// States advance in declared order; init and deserialize assign mState directly, while
		/// every later change goes through setState.
		/// </summary>
		public enum State
		{
			Landing,
			OpeningDoor,
			Landed,
			ClosingDoor,
			TakingOff
		};

		public enum Size
		{
			Regular,
			Large
		};

		protected const string AnimationNameGearIn = "gear_in";
		protected const string AnimationNameGearOut = "gear_out";
		protected const string AnimationNameDoorOpen = "door_open";
		protected const string AnimationNameDoorClose = "door_close";
		protected const string AnimationNameLanded = "landed";

		/// <summary>
		/// Serves as both the minimum time on the ground before canTakeOff allows departure and the
		/// time after take-off before the ship destroys itself.
		/// </summary>
		private const float StayTime = 30f;
		/// <summary>
		/// Scales thrust into acceleration in updateFlight and also caps the pitch angle, in
		/// degrees.
		/// </summary>
		private const float Speed = 10f;

		/// <summary>
		/// Visual prefab instance, parented under mObject so it follows the flight transform; it is
		/// also returned as the selection model.
		/// </summary>
		protected GameObject mModel;
		/// <summary>
		/// Seconds spent in the current state, reset by setState and saved, so the door and stay
		/// timers resume after a load.
		/// </summary>
		protected float mStateTime;
		protected State mState;
		protected Size mSize;
		private Animation mAnimation;
		/// <summary>
		/// Clip names are read once in postInit; playAnimation and queueAnimation match requests
		/// against them by substring.
		/// </summary>
		private List<string> mAnimationNames;

		/// <summary>
		/// Both lists are created only when the model has a child tagged ShipEngine, so they stay
		/// null on models without engines and the engine methods check for null.
		/// </summary>
		private List<GameObject> mObjectEngines;
		private List<ParticleSystemData> mEngineParticles;

		/// <summary>
		/// Thrust components are in the ship's local frame (x right, y up, z forward), and the
		/// control methods keep each one within -1..1.
		/// </summary>
		private Vector3 mThrust;
		private float mRotationThrust;
		private Vector3 mVelocity;
		private float mRotationSpeed;
		private bool mGearDeployed;
		private bool mDoorDeployed;
		/// <summary>
		/// Set through setIntruders; when true, landIntruders spawns intruder characters.
		/// </summary>
		protected bool mIntruders;

		private Module mTargetModule;
		private Quaternion mOriginalRotation;
		/// <summary>
		/// Random yaw the ship turns toward only in the last few units of its approach.
		/// </summary>
		private Quaternion mFinalRotation;

		/////////////////////////////////////////////
		// Public
		/////////////////////////////////////////////
		public static T create<T>(Module targetModule, Size size, VisitorShipType visitorShipType = VisitorShipType.Count) where T : LandingShip, new()
		{
			// The visitor ship type is only forwarded to init, and the base init does not read it;
			// init has to run first because postInit registers with mTargetModule and reads the
			// mState that init set.
			LandingShip landingShip = new T();
			landingShip.init(targetModule, size, visitorShipType);

			landingShip.postInit();

			return (T)landingShip;
		}

		public static LandingShip create(string typeName, XmlNode node)
		{
			// The saved type name is resolved inside the Planetbase namespace and needs a
			// parameterless constructor; deserialize restores fields, including mTargetModule,
			// before postInit uses them.
			Type type = Type.GetType("Planetbase." + typeName);
			LandingShip landingShip = (LandingShip)Activator.CreateInstance(type);
			landingShip.deserialize(node);
			landingShip.postInit();

			return landingShip;
		}

		/////////////////////////////////////////////
		// Protected
		/////////////////////////////////////////////
		protected virtual void init(Module targetModule, Size size, VisitorShipType visitorShipType = VisitorShipType.Count)
		{
			mSize = size;

			// Calculate where the lander starts from.
			Vector3 targetPosition = targetModule.getPosition() + Vector3.up * 75 + Vector3.right * UnityEngine.Random.Range(-150f, 150f);
			Vector3 floorPosition = targetModule.getFloorPosition();
			Vector3 modelPosition = new Vector3(floorPosition.x, targetPosition.y, floorPosition.z);
			// Horizontal direction from the start point to the landing floor; its height is
			// dropped so the initial facing stays level.
			Vector3 direction = modelPosition - targetPosition;
			direction.y = 0;

			// Set rotation.
			mOriginalRotation = Quaternion.LookRotation(direction.normalized) * Quaternion.Euler(0, UnityEngine.Random.Range(-45.0f, 45.0f), 0);
			mFinalRotation = Quaternion.Euler(0, UnityEngine.Random.Range(0.0f, 360.0f), 0);

			mState = State.Landing;

			mTargetModule = targetModule;
			mObject.transform.position = targetPosition;
			mObject.transform.rotation = mOriginalRotation;
		}

		public override GameObject getSelectionModel()
		{
			return (mModel);
		}

		protected virtual void postInit()
		{
			// Model
			mModel = GameObject.Instantiate(getPrefab());
			// The model copies the ship's transform so it starts aligned, then moves with mObject
			// as its child; physics on it is disabled, so its motion comes from updateFlight.
			mModel.transform.parent = mObject.transform;
			mModel.transform.position = mObject.transform.position;
			mModel.transform.rotation = mObject.transform.rotation;
			mModel.name = "Landing Ship Model";
			mModel.disablePhysics();

			// Target module
			mTargetModule.addTargeter(this);

			// Layer.
			mObject.setLayerRecursive(Constants.LayerShips);

			// Engines.
			for (int index = 0, indexEnd = mModel.transform.childCount; index != indexEnd; ++index)
			{
				// Each child tagged ShipEngine gets one engine particle system per nozzle child,
				// attached with its local transform kept so it sits on the nozzle.
				var child = mModel.transform.GetChild(index).gameObject;

				if (child.CompareTag("ShipEngine"))
				{
					// Create engine particles.
					if (mObjectEngines == null)
					{
						mObjectEngines = new List<GameObject>();
						mEngineParticles = new List<ParticleSystemData>();
					}

					for (int j = 0, jEnd = child.transform.childCount; j != jEnd; ++j)
					{
						GameObject objectEngineChild = child.transform.GetChild(j).gameObject;
						ParticleSystemData particleSystemData = Singleton<ParticleManager>.getInstance().create(ResourceList.getInstance().Particles.Engine);
						particleSystemData.getGameObject().transform.SetParent(objectEngineChild.transform, false);
						mEngineParticles.Add(particleSystemData);
					}

					mObjectEngines.Add(child);
				}
			}

			// Animations.
			mAnimation = mModel.GetComponent<Animation>();

			if (mAnimation != null)
			{
				// Names are collected once so both animation helpers can match partial names
				// against every clip.
				mAnimationNames = new List<string>();

				foreach (AnimationState animationState in mAnimation)
				{
					mAnimationNames.Add(animationState.name);
				}
			}

			// A time step of 1 allows a 5-radian turn, so the nozzles snap at once to match the
			// saved forward speed of a loaded ship.
			updateEngines(mVelocity.z, 1);

			// A ship loaded while landed or opening its door skips the descent: the engines go
			// off, the gear plays once and the door-open clip is queued after it.
			if (mState == State.Landed || mState == State.OpeningDoor)
			{
				setEnginesActive(false);
				playAnimation(AnimationNameGearOut, WrapMode.Once);
				queueAnimation(AnimationNameDoorOpen);
				mGearDeployed = true;
			}
		}

		/// <summary>
		/// Stops whatever is playing, then plays every clip whose name contains the given text, at
		/// the current game time scale.
		/// </summary>
		protected void playAnimation(string name, WrapMode wrapMode = WrapMode.ClampForever)
		{
			if (mAnimation != null)
			{
				mAnimation.Stop();

				for (int i = 0; i < mAnimationNames.Count; i++)
				{
					if (mAnimationNames[i].Contains(name))
					{
						mAnimation[mAnimationNames[i]].wrapMode = wrapMode;
						mAnimation[mAnimationNames[i]].speed = Singleton<TimeManager>.getInstance().getTimeScale();
						mAnimation.Play(mAnimationNames[i]);
					}
				}
			}
		}

		/// <summary>
		/// Unlike playAnimation, this does not stop the current clip: matching clips are queued
		/// behind it, or played at once if nothing is playing.
		/// </summary>
		protected void queueAnimation(string name)
		{
			if (mAnimation != null)
			{
				for (int i = 0; i < mAnimationNames.Count; i++)
				{
					if (mAnimationNames[i].Contains(name))
					{
						if (mAnimation.isPlaying)
						{
							mAnimation.PlayQueued(mAnimationNames[i]);
						}
						else
						{
							mAnimation.Play(mAnimationNames[i]);
						}
					}
				}
			}
		}

		public override void destroy()
		{
			base.destroy();

			// Remove aiming from the target module.
			if (!mTargetModule.isDestroyed())
			{
				mTargetModule.removeTargeter(this);
			}
		}

		protected override void end()
		{
			// Engine particles are handed back to the particle manager before the base teardown
			// runs.
			Singleton<ParticleManager>.getInstance().destroy(mEngineParticles);

			base.end();
		}

		public virtual void onOpeningDoor()
		{
			setEnginesActive(false);
			// At touchdown the engines stop, the landed clip plays once and the door opening is
			// queued behind it.
			playAnimation(AnimationNameLanded, WrapMode.Once);
			queueAnimation(AnimationNameDoorOpen);

			mAudioSource.play(SoundList.getInstance().ShipAirRelease, false, Singleton<Profile>.getInstance().getSfxVolumeNormalized());
		}

		public virtual void onClosingDoor()
		{
			playAnimation(AnimationNameDoorClose, WrapMode.ClampForever);
		}

		public virtual void onLanded()
		{
			// Block the design.
			NavigationGraph navigationGraph = NavigationGraph.getExterior();
			// Blocks the exterior navigation graph one unit ahead of the ship within its radius;
			// onTakeOff removes the same position and radius, so the ship must not move between
			// the two calls.
			navigationGraph.addBlocker(getPosition() + getTransform().forward, getRadius());
		}

		// Intruders come out of a ship that the landing ship manager has turned into an intruder ship
		protected bool landIntruders()
		{
			if (mIntruders)
			{
				// There are always at least two intruders plus the manager's extra count, and each
				// one gets its own spot from getSpawnPosition.
				int intruderCount = 2 + LandingShipManager.getExtraIntruders();
				for (int i = 0; i < intruderCount; ++i)
				{
					Character.create(SpecializationList.IntruderInstance, getSpawnPosition(i), Location.Exterior);
				}

				Message message = new Message(StringList.get("message_intruders"), ResourceList.StaticIcons.Intruder, this);
				message.setCondensedMessage(Message.Intruders);
				Singleton<MessageLog>.getInstance().addMessage(message);
			}
			// Returns whether intruders were spawned.
			return mIntruders;
		}

		public virtual void onTakeOff()
		{
			// Remove persistent velocity for take off.
			mVelocity = Vector3.zero;
			mThrust = Vector3.zero;
			setEnginesActive(true);

			// Unblock the design.
			NavigationGraph navigationGraph = NavigationGraph.getExterior();
			navigationGraph.removeBlocker(getPosition() + getTransform().forward, getRadius());

			mAudioSource.play(SoundList.getInstance().ShipEngineTakeOff, false, Singleton<Profile>.getInstance().getSfxVolumeNormalized());
		}

		public override float getRadius()
		{
			// Regular ships are 4 units and large ones 6; the value also sizes the navigation
			// blocker.
			return mSize == Size.Regular ? 4 : 6;
		}

		public override bool isDeleteable(out bool buttonEnabled)
		{
			// Landing ships can never be deleted by the player, and the delete button stays
			// disabled.
			buttonEnabled = false;
			return (false);
		}

		public override void update(float timeStep)
		{
			mStateTime += timeStep;

			// A ship whose target module is gone removes itself in any state and skips both the
			// state step and the base update for this frame.
			if (mTargetModule.isDestroyed())
			{
				destroyDeferred();
				return;
			}

			// Landing.
			if (mState == State.Landing)
			{
				updateLanding(timeStep);
			}
			else if (mState == State.OpeningDoor)
			{
				updateOpeningDoor(timeStep);
			}
			// Landed.
			else if (mState == State.Landed)
			{
				updateLanded(timeStep);
			}
			else if (mState == State.ClosingDoor)
			{
				updateClosingDoor(timeStep);
			}
			else if (mState == State.TakingOff)
			{
				updateTakingOff(timeStep);
			}

			base.update(timeStep);
		}

		public bool isLanded()
		{
			return mState == State.Landed;
		}

		/////////////////////////////////////////////
		// Private
		/////////////////////////////////////////////
		private void updateLanding(float timeStep)
		{
			Vector3 position = getPosition();
			Vector3 floorPosition = mTargetModule.getFloorPosition();
			// Distance is measured to the module's floor point, not its centre; it deploys the
			// gear below 5 units and plays the landing sound between 5 and 25.
			float distance = (position - floorPosition).magnitude;

			if (distance < 5 && !mGearDeployed)
			{
				mGearDeployed = true;
				playAnimation(AnimationNameGearOut);
			}

			// Wait until it's close to landing before playing the sound.
			if (!mAudioSource.isPlaying && distance < 25.0f && distance > 5.0f)
			{
				mAudioSource.play(SoundList.getInstance().ShipEngineLanding, false,
								  Singleton<Profile>.getInstance().getSfxVolumeNormalized());
			}

			// Pin it down to the landing floor.
			if (distance < 0.1f)
			{
				// Within 0.1 units the ship counts as down, and the door sequence starts.
				setState(State.OpeningDoor);
			}
			else if (distance < 1 && Mathf.Abs(mRotationSpeed) < 2)
			{
				// In the last unit, with a spin below 2 degrees per second, physics is bypassed:
				// velocity and spin halve each frame and the ship slides straight to the floor at
				// up to 1 unit per second, never more than the remaining distance, so it cannot
				// overshoot.
				mVelocity *= 0.5f;
				mRotationSpeed *= 0.5f;

				Vector3 seek = (floorPosition - getPosition()).normalized;

				// Guards against a zero direction when the ship already sits on the floor point.
				if (seek.magnitude > 0.01f)
				{
					mObject.transform.position += seek * Mathf.Min(timeStep, distance);
				}
			}
			else
			{
				// Apply controls.
				updateLandingControls(timeStep);
				updateFlight(timeStep);
				updateEngines(mVelocity.z, timeStep);
			}
		}

		private void updateOpeningDoor(float timeStep)
		{
			// The door gets three seconds before the ship counts as landed; the closing door gets
			// the same in updateClosingDoor.
			if (mStateTime > 3.0f)
			{
				setState(State.Landed);
			}
		}

		private void updateClosingDoor(float timeStep)
		{
			if (mStateTime > 3.0f)
			{
				setState(State.TakingOff);
			}
		}

		private void updateEngines(float speed, float timeStep)
		{
			if (mObjectEngines != null)
			{
				Vector3 targetForward = getTargetEngineOrientation(speed);

				for (int i = 0, indexEnd = mObjectEngines.Count; i != indexEnd; ++i)
				{
					// Each nozzle turns at most 5 radians per second toward the target, so a
					// change in speed shows as a gradual tilt.
					mObjectEngines[i].transform.forward = Vector3.RotateTowards(mObjectEngines[i].transform.forward, targetForward, 5 * timeStep, 1);
				}
			}
		}

		private Vector3 getTargetEngineOrientation(float speed)
		{
			// Nozzles point up when still and lean toward the ship's forward as speed rises: a
			// speed of 10 gives 0.35 of the way, and about 28.6 or more points fully forward; the
			// 0.01 floor keeps a slight lean at rest or in reverse.
			float angleScale = Mathf.Clamp(speed * 0.035f, 0.01f, 1);
			return (Vector3.Lerp(Vector3.up, mObject.transform.forward, angleScale));
		}

		private void setEnginesActive(bool active)
		{
			if (mEngineParticles != null)
			{
				for (int i = 0; i < mEngineParticles.Count; i++)
				{
					mEngineParticles[i].setEmissionEnabled(active);
				}
			}
		}

		private void updateLanded(float timeStep)
		{
			updateEngines(0, timeStep);

			SoundDefinition shipIdle = SoundList.getInstance().ShipIdle;

			// The idle loop is started only when a different clip is set, so it is not restarted
			// every frame.
			if (mAudioSource.clip != shipIdle.Clip)
			{
				mAudioSource.play(shipIdle, true, Singleton<Profile>.getInstance().getSfxVolumeNormalized());
			}

			// Departure is decided by canTakeOff, which subclasses can override.
			if (canTakeOff())
			{
				setState(State.ClosingDoor);
			}
		}

		private void updateFlight(float timeStep)
		{
			// Drag differs per local axis, so forward motion coasts the most: under full thrust,
			// forward velocity tends to 10/0.025 = 400, while sideways velocity tends to 10/0.15,
			// about 67.
			Vector3 drag = new Vector3(0.15f, 0.3f, 0.025f);
			mVelocity += (mThrust * Speed - Vector3.Scale(mVelocity, drag)) * timeStep;
			// Spin has its own damping of 0.5, so full rotation thrust settles near 20 degrees per
			// second.
			mRotationSpeed += (mRotationThrust * Speed - mRotationSpeed * 0.5f) * timeStep;

			Vector3 move = (mObject.transform.right * mVelocity.x
							+ mObject.transform.up * mVelocity.y
							+ mObject.transform.forward * mVelocity.z);

			mObject.transform.position += move * timeStep;

			// Roll leans against the turn rate and yaw accumulates the turn, while pitch is
			// rebuilt from forward speed each frame and capped at Speed degrees; for example, a
			// forward velocity of 4 gives 6 degrees.
			Vector3 angles = mObject.transform.rotation.eulerAngles;
			angles.z = -mRotationSpeed * 0.5f;
			angles.y += mRotationSpeed * timeStep;
			angles.x = -Mathf.Clamp(Mathf.Abs(mVelocity.z * 1.5f), 0, Speed);
			mObject.transform.rotation = Quaternion.Euler(angles);
		}

		private void updateLandingControls(float timeStep)
		{
			// We want to bring the ship into alignment with the landing module rectangle,
			// and within a small range above it.
			Vector3 target = mTargetModule.getPosition();
			Vector3 position = mObject.transform.position;
			Vector3 forward = mObject.transform.forward;

			// Extrapolate position based on persistent velocity, so we can know where
			// they ship will be in a moment and adjust the thrust early enough.
			// It just needs a small scale to throttle thrust back based on momentum.
			Vector3 move = (mObject.transform.right * mVelocity.x
							+ mObject.transform.up * mVelocity.y
							+ mObject.transform.forward * mVelocity.z);
			// Velocity is per second, so this looks two seconds ahead.
			Vector3 positionExtrapolated = position + move * 2;

			// Horizontal thrust.
			float thrustX = Vector3.Dot(target - positionExtrapolated, mObject.transform.right);
			float thrustZ = Vector3.Dot(target - positionExtrapolated, forward);

			// Vertical thrust.
			mThrust.x = Mathf.Clamp(thrustX, -1, 1);
			mThrust.y = Mathf.Clamp(-positionExtrapolated.y * 0.25f, -1, 1);
			mThrust.z = Mathf.Clamp(thrustZ, -1, 1);

			// Slow rotation down as you get closer to landing spot.
			float finalSideSqr = (target - position).sqrMagnitude;

			// Beyond 5 units the ship turns at full rate toward the side the module lies on;
			// between 1 and 5 units it turns toward its random final heading; inside 1 unit it
			// stops turning.
			if (finalSideSqr > 25)
			{
				mRotationThrust = Mathf.Sign(Vector3.Dot(mObject.transform.right, target - position));
			}
			else if (finalSideSqr > 1)
			{
				mRotationThrust = Mathf.Clamp(Vector3.Dot(mObject.transform.right, mFinalRotation * Vector3.forward) * 0.5f, -1, 1);
			}
			else
			{
				mRotationThrust = 0;
			}
		}

		private void updateTakeoffControls(float timeStep)
		{
			Vector3 position = mObject.transform.position;
			// Lift starts at 0.75 and eases off as the state ages, giving 0.25 at 2 seconds and
			// the 0.1 floor from 2.6 seconds on.
			mThrust.y = Mathf.Clamp(0.75f - mStateTime * 0.25f, 0.1f, 1);

			if (position.y > 2.5f)
			{
				// Forward thrust begins only above a height of 2.5 and ramps from 0 at 1.5 seconds
				// to full at 2.5 seconds.
				mThrust.z = Mathf.Clamp01(mStateTime - 1.5f);
			}

			mThrust.x = 0;

			if (position.y > 2 && position.y < 20)
			{
				// Between heights 2 and 20 the turn rate comes from the ship's id, giving -1,
				// -0.5, 0, 0.5 or 1 for non-negative ids; outside that band the last value is
				// kept.
				mRotationThrust = ((mId % 5) - 2) * 0.5f;
			}
		}

		private void updateTakingOff(float timeStep)
		{
			updateTakeoffControls(timeStep);
			updateFlight(timeStep);
			updateEngines(mVelocity.z, timeStep);

			// The gear retracts once, one second into take-off.
			if (mAnimation != null && mGearDeployed && mStateTime > 1)
			{
				mGearDeployed = false;
				playAnimation(AnimationNameGearIn);
			}

			// Destroy it.
			if (mStateTime > StayTime)
			{
				// After StayTime seconds of climbing, the ship removes itself.
				destroyDeferred();
			}
		}

		private void setState(State state)
		{
			// Initialise the state.
			mStateTime = 0;
			// Time is reset and the new state stored before the hook runs, so each state's timer
			// starts at zero and subclass on* overrides see the new state.
			mState = state;

			if (mState == State.OpeningDoor)
			{
				onOpeningDoor();
			}
			else if (mState == State.Landed)
			{
				onLanded();
			}
			else if (mState == State.ClosingDoor)
			{
				onClosingDoor();
			}
			else if (mState == State.TakingOff)
			{
				onTakeOff();
			}
		}

		/////////////////////////////////////////////
		// IDescribable implementation
		/////////////////////////////////////////////
		public override string getName()
		{
			return (StringList.get("small_ship"));
		}

		/////////////////////////////////////////////
		// Queries
		/////////////////////////////////////////////
		private float getSpeed()
		{
			Vector3 position = getPosition();
			Vector3 targetPosition = mTargetModule.getPosition();
			float distance = (position - targetPosition).magnitude;
			// Scales with distance to the module centre up to 20 units: 20 or more gives 10, and 5
			// gives 2.5.
			return (Speed * Mathf.Min(20, distance) * 0.05f);
		}

		protected Vector3 getSpawnPosition(int i)
		{
			// i / 5 is integer division, so every fifth spawn moves one unit further behind the
			// ship, and i % 5 - 1 spreads each row from -1 to 3 units sideways; for example, i = 7
			// lands radius×0.9 + 1 behind and 1 unit to the right, plus a small random jitter.
			float offset = mTargetModule.getRadius() * 0.9f + i / 5;
			return getPosition() - getTransform().forward * offset + getTransform().right * (i % 5 - 1) + MathUtil.randFlatVector(0.25f);
		}

		protected virtual bool canTakeOff()
		{
			// Requires a full StayTime on the ground and no sandstorm in progress, so the wait
			// extends through a storm.
			return mStateTime > StayTime && !Singleton<SandstormManager>.getInstance().isSandstormInprogress();
		}

		protected override void serialize(XmlNode parent, string name)
		{
			base.serialize(parent, name);

			// Fields go into parent's last child, taken as the node that base.serialize created.
			XmlNode node = parent.LastChild;

			// Time
			Serialization.serializeFloat(node, "state-time", mStateTime);
			// Only these values are saved; thrust, spin and the gear and door flags start from
			// defaults after a load, and postInit rebuilds the visual state.
			Serialization.serializeInt(node, "state", (int)mState);
			Serialization.serializeInt(node, "target-module", mTargetModule.getId());
			Serialization.serializeQuaternion(node, "original-rotation", mOriginalRotation);
			Serialization.serializeQuaternion(node, "final-rotation", mFinalRotation);
			Serialization.serializeInt(node, "size", (int)mSize);
			Serialization.serializeBool(node, "intruders", mIntruders);
			Serialization.serializeVector3(node, "velocity", mVelocity);
		}

		protected override void deserialize(XmlNode node)
		{
			base.deserialize(node);

			mStateTime = Serialization.deserializeFloat(node["state-time"]);
			mState = (State)Serialization.deserializeInt(node["state"]);
			// The target module is looked up by id, so constructions must already exist when this
			// runs.
			mTargetModule = (Module)Construction.find(Serialization.deserializeInt(node["target-module"]));
			mOriginalRotation = Serialization.deserializeQuaternion(node["original-rotation"]);
			mFinalRotation = Serialization.deserializeQuaternion(node["final-rotation"]);
			mSize = (Size)Serialization.deserializeInt(node["size"]);
			mIntruders = Serialization.deserializeBool(node["intruders"]);
			mVelocity = Serialization.deserializeVector3(node["velocity"]);
		}

		protected abstract GameObject getPrefab();

		public void setIntruders()
		{
			mIntruders = true;
		}
	}
}
