/*
 * A physical unit of a good: created by production, mining, trade or recycling, carried by
 * characters, stored in a storage slot, embedded in a component's container, traded and finally
 * consumed or destroyed. Every live resource is kept in a static list; inmaterial goods (coins)
 * are kept only as amounts. serializeAll writes every resource not held by a storage slot (the
 * slot writes its own), and create(XmlNode) reads back what serialize writes.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	public class Resource : Selectable
	{
		// Free names the same state as Idle: a loose resource, free to be picked up.
		public enum State
		{
			Idle,
			Loaded,
			Stored,
			Busy,
			Free = Idle
		}

		public static class Flag
		{
			public const int Managed = ResourceType.Flags.Managed;
			public const int Wearable = ResourceType.Flags.Wearable;
		}

		public static class Flags
		{
			public const int Weapon = ResourceType.Flags.Weapon;
		}

		private static List<Resource> mResources = new List<Resource>();
		private static Dictionary<GameObject, Resource> mResourceDictionary = new Dictionary<GameObject, Resource>();
		private static ResourceAmounts mInmaterialAmounts = new ResourceAmounts();

		private ResourceType mResourceType;
		private ResourceSubtype mSubtype;
		private GameObject mObject;
		private GameObject mModel;
		private Location mLocation;
		private State mState;
		private int mId;
		private int mTraderId = IdGenerator.InvalidId;
		// Time spent lying loose, for resources that decay.
		private float mTime;
		private StorageSlot mStorageSlot;
		private ResourceContainer mContainer;

		public static Resource create(ResourceType resourceType, Vector3 position, Location location)
		{
			return create(resourceType, ResourceSubtype.None, position, location);
		}

		public static Resource create(ResourceType resourceType, ResourceSubtype subtype, Vector3 position, Location location)
		{
			Resource resource = new Resource();
			resource.init(resourceType, subtype, Singleton<IdGenerator>.getInstance().generate());
			resource.setPosition(position);
			resource.mLocation = location;
			return resource;
		}

		public static Resource create(XmlNode node)
		{
			Resource resource = new Resource();
			ResourceType resourceType = TypeList<ResourceType, ResourceTypeList>.find(Serialization.deserializeString(node["resource-type"]));
			resource.init(resourceType, (ResourceSubtype)Serialization.deserializeInt(node["subtype"]), Serialization.deserializeId(node["id"]));
			resource.setPosition(Serialization.deserializeVector3(node["position"]));
			resource.setRotation(Serialization.deserializeQuaternion(node["orientation"]));
			resource.mLocation = (Location)Serialization.deserializeInt(node["location"]);
			resource.mState = (State)Serialization.deserializeInt(node["state"]);
			resource.mTraderId = Serialization.deserializeInt(node["trader-id"]);
			resource.mTime = Serialization.deserializeFloat(node["time"]);
			return resource;
		}

		private void init(ResourceType resourceType, ResourceSubtype subtype, int id)
		{
			mResourceType = resourceType;
			mSubtype = subtype;
			mId = id;
			mState = State.Idle;

			mObject = new GameObject();
			mObject.name = resourceType.GetType().Name;
			setModel(Object.Instantiate(resourceType.getModel()));

			mResources.Add(this);
			mResourceDictionary.Add(mObject, this);
		}

		private void setModel(GameObject model)
		{
			if(mModel != null)
			{
				Object.Destroy(mModel);
			}

			mModel = model;
			mModel.SetActive(true);
			mModel.transform.SetParent(mObject.transform, false);
			mModel.transform.localPosition = Vector3.zero;
			mModel.transform.localRotation = Quaternion.identity;
			GameObjectExtensions.setLayerRecursive(mObject, Constants.LayerResources);
		}

		public void serialize(XmlNode parent, string name)
		{
			XmlNode node = Serialization.createNode(parent, name);
			Serialization.serializeString(node, "resource-type", mResourceType.GetType().Name);
			Serialization.serializeInt(node, "subtype", (int)mSubtype);
			Serialization.serializeInt(node, "id", mId);
			Serialization.serializeVector3(node, "position", getPosition());
			Serialization.serializeQuaternion(node, "orientation", mObject.transform.rotation);
			Serialization.serializeInt(node, "location", (int)mLocation);
			Serialization.serializeInt(node, "state", (int)mState);
			Serialization.serializeInt(node, "trader-id", mTraderId);
			Serialization.serializeFloat(node, "time", mTime);
		}

		public static void serializeAll(XmlNode rootNode, string name)
		{
			XmlNode node = Serialization.createNode(rootNode, name);
			foreach(Resource resource in mResources)
			{
				if(resource.mStorageSlot == null)
				{
					resource.serialize(node, "resource");
				}
			}

			mInmaterialAmounts.serialize(node, "inmaterial");
		}

		public static void deserializeAll(XmlNode node)
		{
			foreach(XmlNode child in node.ChildNodes)
			{
				if(child.Name == "resource")
				{
					create(child);
				}
			}

			mInmaterialAmounts = new ResourceAmounts();
			mInmaterialAmounts.deserialize(node["inmaterial"]);
		}

		public static void destroyAll()
		{
			foreach(Resource resource in new List<Resource>(mResources))
			{
				resource.destroy();
			}

			mResources.Clear();
			mResourceDictionary.Clear();
			mInmaterialAmounts = new ResourceAmounts();
		}

		/// <summary>
		/// Each resource ticks once every 64 frames, spread by id, with the time of those frames.
		/// A decaying resource left loose for ResourceDecayTime is destroyed.
		/// </summary>
		public static void updateAll(float timeStep, int frameIndex)
		{
			float tickTimeStep = timeStep * Definitions.TimeSlicingFrames;
			List<Resource> decayed = null;
			foreach(Resource resource in mResources)
			{
				if((resource.mId & Definitions.TimeSlicingMask) == frameIndex && resource.mResourceType.hasFlag(ResourceType.Flags.Decays) && resource.isLoose())
				{
					resource.mTime += tickTimeStep;
					if(resource.mTime > GameplayConstants.ResourceDecayTime)
					{
						if(decayed == null)
						{
							decayed = new List<Resource>();
						}
						decayed.Add(resource);
					}
				}
			}

			if(decayed != null)
			{
				foreach(Resource resource in decayed)
				{
					resource.destroy();
				}
			}
		}

		public static Resource find(GameObject gameObject)
		{
			Resource resource;
			mResourceDictionary.TryGetValue(gameObject, out resource);
			return resource;
		}

		public static Resource find(int id)
		{
			foreach(Resource resource in mResources)
			{
				if(resource.mId == id)
				{
					return resource;
				}
			}
			return null;
		}

		/// <summary>
		/// The nearest resource of the type that the character may take, preferring those in the
		/// given location over nearer ones elsewhere.
		/// </summary>
		public static Resource findAvailable(Character character, Location location, ResourceType resourceType)
		{
			Resource closest = null;
			Resource closestInLocation = null;
			float minSqrDistance = float.MaxValue;
			float minSqrDistanceInLocation = float.MaxValue;
			foreach(Resource resource in mResources)
			{
				if(resource.mResourceType == resourceType && resource.isAvailable() && resource.getPotentialUserCount(character) == 0)
				{
					float sqrDistance = (resource.getPosition() - character.getPosition()).sqrMagnitude;
					if(sqrDistance < minSqrDistance)
					{
						closest = resource;
						minSqrDistance = sqrDistance;
					}
					if(resource.mLocation == location && sqrDistance < minSqrDistanceInLocation)
					{
						closestInLocation = resource;
						minSqrDistanceInLocation = sqrDistance;
					}
				}
			}
			if(closestInLocation != null)
			{
				return closestInLocation;
			}
			return closest;
		}

		// The nearest resource other than the excluded one that is not being carried.
		public static Resource findNearest(Vector3 position, Resource excludedResource)
		{
			Resource closest = null;
			float minSqrDistance = float.MaxValue;
			foreach(Resource resource in mResources)
			{
				float sqrDistance = (resource.getPosition() - position).sqrMagnitude;
				if(sqrDistance < minSqrDistance && resource != excludedResource && resource.mState != State.Loaded && resource.mContainer == null)
				{
					closest = resource;
					minSqrDistance = sqrDistance;
				}
			}
			return closest;
		}

		// The nearest idle resource that no one is fetching yet and that is not in storage.
		public static Resource findStorable(Character character)
		{
			Resource closest = null;
			float minSqrDistance = float.MaxValue;
			foreach(Resource resource in mResources)
			{
				float sqrDistance = (resource.getPosition() - character.getPosition()).sqrMagnitude;
				if(sqrDistance < minSqrDistance && resource.mState == State.Idle && resource.isAvailable() && resource.getPotentialUserCount(character) == 0)
				{
					closest = resource;
					minSqrDistance = sqrDistance;
				}
			}
			return closest;
		}

		// The nearest resource marked for trading that is still waiting to be carried to its ship.
		public static Resource findTraded(Character character)
		{
			Resource closest = null;
			float minSqrDistance = float.MaxValue;
			foreach(Resource resource in mResources)
			{
				float sqrDistance = (resource.getPosition() - character.getPosition()).sqrMagnitude;
				if(sqrDistance < minSqrDistance && resource.isTraded() && (resource.mState == State.Idle || resource.mState == State.Stored) && resource.getPotentialUserCount(character) == 0)
				{
					closest = resource;
					minSqrDistance = sqrDistance;
				}
			}
			return closest;
		}

		/// <summary>
		/// The colony's goods: every resource not used up as construction material, plus the
		/// inmaterial amounts. Only types with a count are listed, in type list order.
		/// </summary>
		public static ResourceAmounts getTotalAmounts()
		{
			ResourceAmounts counts = new ResourceAmounts();
			foreach(Resource resource in mResources)
			{
				if(resource.mState != State.Busy)
				{
					counts.add(resource.mResourceType, 1);
				}
			}
			counts.add(mInmaterialAmounts);

			return sortedByType(counts);
		}

		// What the colony can offer a merchant: the resources available to take, and the inmaterial amounts.
		public static ResourceAmounts calculateTradeableCounts()
		{
			ResourceAmounts counts = new ResourceAmounts();
			foreach(Resource resource in mResources)
			{
				if(resource.isAvailable())
				{
					counts.add(resource.mResourceType, 1);
				}
			}
			counts.add(mInmaterialAmounts);

			return sortedByType(counts);
		}

		private static ResourceAmounts sortedByType(ResourceAmounts counts)
		{
			ResourceAmounts sorted = new ResourceAmounts();
			foreach(ResourceType resourceType in TypeList<ResourceType, ResourceTypeList>.get())
			{
				int amount = counts.getAmount(resourceType);
				if(amount > 0)
				{
					sorted.add(resourceType, amount);
				}
			}
			return sorted;
		}

		// Index in the list of the type the colony has most of (the first one on a tie).
		public static int getHighestCountResourceIndex(List<ResourceType> resourceTypes)
		{
			ResourceAmounts totalAmounts = getTotalAmounts();
			int highestIndex = 0;
			int highestCount = -1;
			for(int i = 0; i < resourceTypes.Count; ++i)
			{
				int count = totalAmounts.getAmount(resourceTypes[i]);
				if(count > highestCount)
				{
					highestIndex = i;
					highestCount = count;
				}
			}
			return highestIndex;
		}

		public static void setResourcesLocation(Vector3 position, float radius, Location location)
		{
			foreach(Resource resource in mResources)
			{
				Vector3 offset = resource.getPosition() - position;
				offset.y = 0.0f;
				if(resource.mState != State.Loaded && offset.magnitude < radius)
				{
					resource.setLocation(location);
				}
			}
		}

		// Resources lying over the collider (a corridor floor).
		public static void setResourcesLocation(Collider collider, Location location)
		{
			Bounds bounds = collider.bounds;
			foreach(Resource resource in mResources)
			{
				Vector3 position = resource.getPosition();
				if(resource.mState != State.Loaded &&
					position.x >= bounds.min.x && position.x <= bounds.max.x &&
					position.z >= bounds.min.z && position.z <= bounds.max.z)
				{
					resource.setLocation(location);
				}
			}
		}

		public static void addInmaterialResource(ResourceAmount resourceAmount)
		{
			mInmaterialAmounts.add(resourceAmount);
		}

		public static void removeInmaterialResource(ResourceAmount resourceAmount)
		{
			for(int i = 0; i < resourceAmount.getAmount(); ++i)
			{
				mInmaterialAmounts.remove(resourceAmount.getResourceType());
			}
		}

		/// <summary>
		/// Marks one available resource of the type for the trader; false if there is none left.
		/// Inmaterial goods need no marking, only an amount.
		/// </summary>
		public static bool markForTrading(ResourceType resourceType, int traderId)
		{
			if(resourceType.isInmaterial())
			{
				return mInmaterialAmounts.getAmount(resourceType) > 0;
			}

			foreach(Resource resource in mResources)
			{
				if(resource.mResourceType == resourceType && resource.isAvailable())
				{
					resource.mTraderId = traderId;
					return true;
				}
			}
			return false;
		}

		// Unmarks one resource of the type marked for the trader, preferring one not yet carried.
		public static void unmarkForTrading(int traderId, ResourceType resourceType)
		{
			Resource marked = null;
			foreach(Resource resource in mResources)
			{
				if(resource.mTraderId == traderId && resource.mResourceType == resourceType && (marked == null || marked.mState == State.Loaded))
				{
					marked = resource;
				}
			}

			if(marked != null)
			{
				marked.mTraderId = IdGenerator.InvalidId;
			}
		}

		/// <summary>
		/// A resource a character may take: loose or stored and not traded. One inside a
		/// component's container counts only if it is stored there or is what the component
		/// produces, not an input waiting to be used.
		/// </summary>
		private bool isAvailable()
		{
			if(isTraded() || (mState != State.Idle && mState != State.Stored))
			{
				return false;
			}

			if(mContainer != null && mState != State.Stored)
			{
				ConstructionComponent component = mContainer.getParent() as ConstructionComponent;
				return component != null && component.canProduceResource(mResourceType);
			}

			return true;
		}

		private bool isLoose()
		{
			return mState == State.Idle && mStorageSlot == null && mContainer == null;
		}

		public ResourceType getResourceType() { return mResourceType; }
		public ResourceSubtype getSubtype() { return mSubtype; }
		public State getState() { return mState; }
		public void setState(State state) { mState = state; }
		public bool hasFlag(int flag) { return mResourceType.hasFlag(flag); }
		public bool isTraded() { return mTraderId != IdGenerator.InvalidId; }
		public int getTraderId() { return mTraderId; }
		public bool isEmbedded() { return mContainer != null; }
		public ResourceContainer getContainer() { return mContainer; }
		public void setLocation(Location location) { mLocation = location; }
		public void setPosition(Vector3 position) { mObject.transform.position = position; }
		public void setRotation(Quaternion rotation) { mObject.transform.rotation = rotation; }

		public override string getName() { return mResourceType.getName(); }
		// A resource's help is the resources topic
		public override string getHelpId() { return "resources"; }
		public override Texture2D getIcon() { return mResourceType.getIcon(); }
		public override GameObject getGameObject() { return mObject; }
		public override GameObject getSelectionModel() { return mModel; }
		public override Vector3 getPosition() { return mObject.transform.position; }
		public override float getHeight() { return mResourceType.getSize().y; }
		public override float getRadius() { return Mathf.Max(mResourceType.getSize().x, mResourceType.getSize().z) * 0.5f; }
		public override Location getLocation() { return mLocation; }
		public override int getId() { return mId; }
		public override bool isDestroyed() { return mObject == null; }

		public override string getSubtitle()
		{
			if(mSubtype == ResourceSubtype.None)
			{
				return string.Empty;
			}
			return StringList.get("resource_subtype_" + Util.camelCaseToLowercase(mSubtype.ToString()));
		}

		// Held by the container: hidden at its parent until extracted.
		public void setContainer(ResourceContainer container)
		{
			mContainer = container;
			if(container != null)
			{
				setPosition(container.getParent().getPosition());
			}
			mObject.SetActive(container == null);
		}

		// Picked up by a character, out of its storage slot if it was stored.
		public void load()
		{
			if(mStorageSlot != null)
			{
				mStorageSlot.removeResource(this);
				mStorageSlot = null;
			}
			mState = State.Loaded;
		}

		// Follows the anchor; without one the carrier places it every frame.
		public void attach(Transform anchor)
		{
			if(anchor != null)
			{
				mObject.transform.SetParent(anchor, false);
				mObject.transform.localPosition = Vector3.zero;
				mObject.transform.localRotation = Quaternion.identity;
			}
		}

		public void detach()
		{
			mObject.transform.SetParent(null, true);
		}

		// Put down on the floor or ground below it, in the given state.
		public void drop(State state)
		{
			Vector3 floorPosition;
			if(PhysicsUtil.findFloor(getPosition(), out floorPosition, Constants.LayerMaskTerrain | Constants.LayerMaskInteriorFloors | Constants.LayerMaskExteriorFloors))
			{
				setPosition(floorPosition);
			}
			mState = state;
			mTime = 0.0f;
		}

		public void store(StorageSlot storageSlot)
		{
			mStorageSlot = storageSlot;
			mState = State.Stored;
			setPosition(storageSlot.getPosition() + Vector3.up * storageSlot.getHeight());
		}

		// The slot is going away (its module is destroyed): the resource is left lying there.
		public void removeFromStorage()
		{
			mStorageSlot = null;
			drop(State.Idle);
		}

		// Takes the unpacked model, if the type has one, at the given spot, ready to be consumed.
		public void unpack(Vector3 position, Quaternion rotation)
		{
			GameObject unpackedModel = mResourceType.getUnpackedModel(mSubtype);
			if(unpackedModel != null)
			{
				setModel(Object.Instantiate(unpackedModel));
			}
			setPosition(position);
			setRotation(rotation);
		}

		// Interior if there is an interior floor below it, exterior otherwise.
		public void reassessLocation()
		{
			Vector3 floorPosition;
			mLocation = PhysicsUtil.findFloor(getPosition(), out floorPosition, Constants.LayerMaskInteriorFloors) ? Location.Interior : Location.Exterior;
		}

		public override void destroy()
		{
			base.destroy();

			if(mStorageSlot != null)
			{
				mStorageSlot.removeResource(this);
				mStorageSlot = null;
			}

			if(mSelected)
			{
				Selection.clear();
			}

			mResources.Remove(this);
			mResourceDictionary.Remove(mObject);
			Object.Destroy(mObject);
			mObject = null;
			mModel = null;
		}
	}
}
