/*
 * The colony ship that opens a game. A new one starts above its landing spot with its engines,
 * landing sound and intro cinematic, while a saved one is rebuilt from XML; both then load their
 * model and engine particles in postInit. Each update moves the ship towards its target, faster
 * far away and slower near the ground. On arrival it turns the engines off, blocks the exterior
 * navigation around itself, brings out the starting colonists in rows in front and drops the
 * starting resources behind. Resources not yet dropped are saved with the ship.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	// The ship that brings the colony: it comes down on the start position with its engines on, lets
	// out the first colonists, drops the starting resources and stays there until it is recycled.
	public class ColonyShip : Ship
	{
		private const float Radius = 5.0f;
		private const float MaxSpeed = 15.0f;
		/// <summary>
		/// Speed limits in units per second; between them the speed is half the remaining distance.
		/// </summary>
		private const float MinSpeed = 1.5f;

		private GameObject mModel;
		private Vector3 mTargetPosition;
		private bool mLanded;
		private ResourceAmounts mResources;
		private List<ParticleSystemData> mEngineParticles = new List<ParticleSystemData>();

		public static ColonyShip create(Vector3 position, Vector3 targetPosition, ResourceAmounts resources)
		{
			ColonyShip colonyShip = new ColonyShip();
			colonyShip.mObject.transform.position = position;
			colonyShip.mObject.transform.rotation = Quaternion.Euler(0.0f, Random.Range(0.0f, 360.0f), 0.0f);
			colonyShip.mTargetPosition = targetPosition;
			colonyShip.mResources = resources;
			// mLanded is still false here, so postInit turns the engines on and adds no blocker.
			colonyShip.postInit();

			colonyShip.mAudioSource.play(SoundList.getInstance().ShipEngineLanding, false, Singleton<Profile>.getInstance().getSfxVolumeNormalized());
			CameraManager.getInstance().setCinematic(new IntroCinemetic(colonyShip));

			return colonyShip;
		}

		public static ColonyShip create(XmlNode node)
		{
			ColonyShip colonyShip = new ColonyShip();
			// Deserializing first lets postInit see the saved landed flag, so a landed ship gets
			// its blocker back with its engines off.
			colonyShip.deserialize(node);
			colonyShip.postInit();

			return colonyShip;
		}

		// Adds the engine thrust to every engine of a colony ship model, the big engines and the small ones.
		public static void addColonyEngineParticles(GameObject ship, List<ParticleSystemData> engineParticles)
		{
			ParticlePrefabs particles = ResourceList.getInstance().Particles;
			addEngineParticles(ship.findTaggedObjects(Constants.TagShipColonyEngineParticles), particles.ColonyEngine, engineParticles);
			addEngineParticles(ship.findTaggedObjects(Constants.TagShipEngineParticles), particles.ColonyEngineSmall, engineParticles);
		}

		private static void addEngineParticles(List<GameObject> engines, GameObject prefab, List<ParticleSystemData> engineParticles)
		{
			for (int i = 0; i < engines.Count; ++i)
			{
				ParticleSystemData particleSystemData = Singleton<ParticleManager>.getInstance().create(prefab);
				// With worldPositionStays false, the particles take the engine's position and
				// orientation.
				particleSystemData.getGameObject().transform.SetParent(engines[i].transform, false);
				engineParticles.Add(particleSystemData);
			}
		}

		private void postInit()
		{
			mModel = Object.Instantiate(ResourceUtil.loadPrefab("Prefabs/Ships/PrefabColonyShip"));
			mModel.transform.SetParent(mObject.transform, false);
			mModel.name = "Colony Ship Model";
			mModel.disablePhysics();
			// Set after the model is parented, so the model gets the ships layer too.
			mObject.setLayerRecursive(Constants.LayerShips);

			addColonyEngineParticles(mModel, mEngineParticles);
			setEnginesActive(!mLanded);

			if (mLanded)
			{
				NavigationGraph.getExterior().addBlocker(getPosition(), getRadius());
			}
		}

		public override void update(float timeStep)
		{
			if (!mLanded)
			{
				// Slow down when getting close to the ground.
				Vector3 offset = mTargetPosition - getPosition();
				float distance = offset.magnitude;
				// For example, 20 units away the speed is 10. Under 3 units it stays at the 1.5
				// minimum, so the ship still reaches the ground.
				float step = Mathf.Clamp(distance * 0.5f, MinSpeed, MaxSpeed) * timeStep;
				// The ship snaps to the target once a step would reach or pass it, so it never
				// overshoots, onLanded runs on that frame, and the division below never sees a
				// zero distance.
				if (step >= distance)
				{
					mObject.transform.position = mTargetPosition;
					onLanded();
				}
				else
				{
					// offset × step / distance moves exactly step units towards the target.
					mObject.transform.position += offset * (step / distance);
				}
			}

			base.update(timeStep);
		}

		private void onLanded()
		{
			mLanded = true;
			setEnginesActive(false);
			mAudioSource.play(SoundList.getInstance().ShipAirRelease, false, Singleton<Profile>.getInstance().getSfxVolumeNormalized());
			NavigationGraph.getExterior().addBlocker(getPosition(), getRadius());

			// The first colonists, split by the default ratios of the specializations.
			List<Specialization> specializations = SpecializationList.getColonistSpecializations();
			int colonistCount = PlanetManager.getCurrentPlanet().getStartingHumans();
			for (int i = 0; i < colonistCount; ++i)
			{
				// Each colonist samples the middle of its share of 0..1 and takes the first
				// specialization whose running total of default ratios passes it. With 4 colonists
				// and ratios 0.5 and 0.5 the samples are 0.125, 0.375, 0.625 and 0.875, giving two
				// of each.
				float ratio = (i + 0.5f) / colonistCount;
				// The first specialization is used if the ratios add up to no more than the
				// sample.
				Specialization specialization = specializations[0];
				for (int j = 0; j < specializations.Count; ++j)
				{
					ratio -= specializations[j].getDefaultRatio();
					if (ratio < 0.0f)
					{
						specialization = specializations[j];
						break;
					}
				}

				// Colonists stand in rows of five. Integer division i / 5 puts each row one unit
				// further out, and i % 5 − 2 spreads a row from −2.4 to 2.4 sideways; colonist 7
				// stands in the second row, in the middle.
				Vector3 position = getPosition() + getDirection() * (Radius + 1.5f + i / 5) + getTransform().right * ((i % 5 - 2) * 1.2f);
				Character.create(specialization, position, Location.Exterior);
			}

			// Starting resources are unloaded behind the ship.
			if (mResources != null)
			{
				foreach (ResourceAmount amount in mResources)
				{
					for (int i = 0; i < amount.getAmount(); ++i)
					{
						// Each unit is dropped around a point Radius + 3 = 8 units behind the
						// ship's centre, offset by a random flat vector passed through
						// MathUtil.Rounded and scaled by 1.2.
						Vector3 position = getPosition() - getDirection() * (Radius + 3.0f) + MathUtil.Rounded(MathUtil.randFlatVector(2.0f)) * 1.2f;
						Resource resource = Resource.create(amount.getResourceType(), position, Location.Exterior);
						resource.drop(Resource.State.Idle);
					}
				}
				// Cleared so that the resources are neither saved nor dropped again.
				mResources = null;
			}
		}

		private void setEnginesActive(bool active)
		{
			for (int i = 0; i < mEngineParticles.Count; ++i)
			{
				mEngineParticles[i].setEmissionEnabled(active);
			}
		}

		public bool isDone()
		{
			return mLanded;
		}

		public override void destroy()
		{
			// Only a landed ship has added a blocker.
			if (mLanded)
			{
				NavigationGraph.getExterior().removeBlocker(getPosition(), getRadius());
			}

			base.destroy();
		}

		protected override void end()
		{
			// The engine particles are handed back to the ParticleManager and the list is emptied
			// before the base class ends the ship.
			Singleton<ParticleManager>.getInstance().destroy(mEngineParticles);
			mEngineParticles.Clear();

			base.end();
		}

		public override bool isDeleteable(out bool buttonEnabled)
		{
			// The ship always counts as deleteable, but its button is enabled only after landing.
			buttonEnabled = mLanded;
			return true;
		}

		// With the tutorial's starting resources (enough for all its buildings, as the game adds them), what the ship
		// gives back covers the metal and bioplastic of every structure and component the tutorial asks for.
		public override ResourceAmounts calculateRecycleAmounts()
		{
			ResourceAmounts amounts = new ResourceAmounts();
			amounts.add(ResourceTypeList.MetalInstance, 14);
			amounts.add(ResourceTypeList.BioplasticInstance, 4);
			return amounts;
		}

		public override string getName()
		{
			return StringList.get("colony_ship");
		}

		public override Texture2D getIcon()
		{
			return ResourceList.StaticIcons.LandingPermissions;
		}

		public override GameObject getSelectionModel()
		{
			return mModel;
		}

		public override float getRadius()
		{
			return Radius;
		}

		protected override void serialize(XmlNode parent, string name)
		{
			base.serialize(parent, name);

			// Takes the base call's node to be the parent's last child, and adds this ship's
			// fields to it.
			XmlNode node = parent.LastChild;
			Serialization.serializeBool(node, "landed", mLanded);
			Serialization.serializeVector3(node, "target-position", mTargetPosition);

			if (mResources != null)
			{
				XmlNode resourcesNode = Serialization.createNode(node, "resources");
				foreach (ResourceAmount amount in mResources)
				{
					// Each resource is stored under its type's class name, which deserialize looks
					// up again through TypeList.
					Serialization.serializeInt(resourcesNode, amount.getResourceType().GetType().Name, amount.getAmount());
				}
			}
		}

		protected override void deserialize(XmlNode node)
		{
			base.deserialize(node);

			mLanded = Serialization.deserializeBool(node["landed"]);
			mTargetPosition = Serialization.deserializeVector3(node["target-position"]);

			XmlNode resourcesNode = node["resources"];
			// With no resources node the resources were already dropped, and mResources stays
			// null.
			if (resourcesNode != null)
			{
				mResources = new ResourceAmounts();
				foreach (XmlNode resourceNode in resourcesNode.ChildNodes)
				{
					mResources.add(TypeList<ResourceType, ResourceTypeList>.find(resourceNode.Name), Serialization.deserializeInt(resourceNode));
				}
			}
		}
	}
}
