/*
 * Adds a construction lifecycle on top of Selectable: placing records the resources still needed,
 * workers deliver them through addConstructionMaterial, and once nothing is pending builders call
 * updateBuild until progress completes and onBuilt finishes the object. tick drops a Building
 * object back to Placed when no one targets it, and serialize and deserialize persist the same
 * fields under matching node names. The static finders pick a construction or component still
 * waiting for a resource, skipping outdoor sites while an alert is active.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
    /// <summary>
    /// Selectable with building phases (e.g. buildings, rovers, equipment).
    /// </summary>
    public abstract class Buildable : Selectable
    {
        protected bool mEnabled;
        protected Indicator mBuildProgress;
        /// <summary>
        /// Moves Placing to Placed in onPlaced, to Building in startBuilding and to Built in
        /// onBuilt; tick can move Building back to Placed.
        /// </summary>
        protected BuildableState mState;
        /// <summary>
        /// Delivered resources kept on site; updateBuild destroys one per completed stage and
        /// onBuilt destroys the rest.
        /// </summary>
        protected ResourceArray mConstructionMaterials;
        /// <summary>
        /// Resources still to be delivered; set to null in onBuilt.
        /// </summary>
        protected ResourceAmounts mPendingConstructionCosts;
        protected bool mValidPosition;
        
        /// <summary>
        /// Total units in the full cost, used both to slow building for costlier objects and to
        /// pace the removal of delivered materials.
        /// </summary>
        protected int mBuildStages;

        protected List<Indicator> mIndicators;

        protected static readonly Color ColorPlacing = new Color(0.5f, 1.0f, 1.0f, 0.5f);
        protected static readonly Color ColorInvalid = new Color(1.0f, 0.0f, 0.0f, 0.5f);
        protected static readonly Color ColorUnderConstruction = new Color(0.33f, 0.33f, 0.33f, 1.0f);
        protected static readonly Color ColorPowerOff = new Color(0.5f, 0.5f, 0.4f, 1.0f);
        protected static readonly Color ColorNoWater = new Color(0.5f, 0.5f, 1.0f, 1.0f);
        protected static readonly Color ColorLowOxygen = new Color(1.0f, 0.5f, 0.5f, 1.0f);
        protected static readonly Color ColorUnlinkable = new Color(0.25f, 0.25f, 0.25f, 1.0f);
        protected static readonly Color ColorNormal = Color.white;

        protected Buildable()
        {
            mEnabled = true;
            mBuildProgress = new Indicator(StringList.get("construction_progress"), ResourceList.StaticIcons.Build, IndicatorType.Progress);
            mIndicators = new List<Indicator>();
            mIndicators.Add(mBuildProgress);
        }

        /// <summary>
        /// Returns every construction material to the Idle state after the base teardown of signs
        /// and sounds.
        /// </summary>
        public override void destroy()
        {
            base.destroy();

            // Destroy any resources we may have used/need for construction.
            if (mConstructionMaterials != null)
            {
                int resourceCount = mConstructionMaterials.getCount();
                for (int index = 0; index < resourceCount; ++index)
                {
                    mConstructionMaterials.getItem(index).setState(Resource.State.Idle);
                }
            }
        }

        public virtual bool isHighPriority() { return false; }
        public BuildableState getState() { return mState; }
        public float getBuildProgress() { return mBuildProgress.isValidValue() ? mBuildProgress.getValue() : 0.0f; }
        public ResourceAmounts getPendingConstructionCosts() { return mPendingConstructionCosts; }

        /// <summary>
        /// Works on a clone so the real pending list is untouched, and removes the type each other
        /// targeting character is carrying or fetching, once per character. For example, 3 pending
        /// of one type with two other carriers of it leaves 1 still unclaimed.
        /// </summary>
        public ResourceAmounts getPredictedPendingConstructionCosts(Character excludecharacter)
        {
            ResourceAmounts amounts = mPendingConstructionCosts.clone();

            for (int index = 0; index < mTargeters.Count; ++index)
            {
                Selectable targeter = mTargeters[index];
                Character character = targeter as Character;
                if (character != null && excludecharacter != character)
                {
                    Resource resource = character.getLoadedResource();
                    if (resource != null)
                    {
                        amounts.remove(resource.getResourceType());
                    }
                    else
                    {
                        Resource targetResource = character.getIndirectTargetResource();
                        if (targetResource != null && !targetResource.isDestroyed())
                        {
                            amounts.remove(targetResource.getResourceType());
                        }
                    }
                }
            }

            return amounts;
        }

        /// <summary>
        /// An object is ready for a builder once nothing is pending; the awaiting-materials check
        /// also excludes destroyed objects.
        /// </summary>
        public virtual bool isAwaitingBuilder() { return mState == BuildableState.Placed && (mPendingConstructionCosts == null || mPendingConstructionCosts.isEmpty()); } 
        public virtual bool isAwaitingMaterials() { return !isDestroyed() && mState == BuildableState.Placed && mPendingConstructionCosts != null && !mPendingConstructionCosts.isEmpty(); }
        public virtual bool isHighPriorityConstruction() { return false; }

        /// <summary>
        /// Accepts only types still pending, so a resource of another type is ignored;
        /// mPendingConstructionCosts must be non-null here.
        /// </summary>
        public void addConstructionMaterial(Resource resource)
        {
            if (mPendingConstructionCosts.containsResourceType(resource.getResourceType()))
            {
                if (mConstructionMaterials == null)
                {
                    mConstructionMaterials = new ResourceArray();
                }
                mConstructionMaterials.add(resource);
                mPendingConstructionCosts.remove(resource.getResourceType());
            }
        }

        /// <summary>
        /// Cloning the cost keeps deliveries, which remove from the pending list, from touching the
        /// amounts calculateCost returns.
        /// </summary>
        public void onUserPlaced()
        {
            mBuildProgress.setValue(0.0f);
            mPendingConstructionCosts = calculateCost().clone();
            onPlaced();
        }

        public virtual void onPlaced()
        {
            mState = BuildableState.Placed;
            if (mPendingConstructionCosts != null)
            {
                mPendingConstructionCosts.setName(StringList.get("pending_resources"));
            }
            // Uses the full cost rather than what is still pending, so the stage count stays the
            // same as materials arrive.
            mBuildStages = calculateCost().getTotalAmount();
        }
        public virtual void startBuilding() { mState = BuildableState.Building; }

        public virtual void onBuilt()
        {
            mState = BuildableState.Built;

            if (mConstructionMaterials != null)
            {
                // Just destroy all the construction costs as this is just used for animation at this stage.
                mConstructionMaterials.destroyAll();
                mConstructionMaterials = null;
            }
            
            // Remove build progress indicator.
            mIndicators.Remove(mBuildProgress);
            // A value of -1 takes the indicator out of use; getBuildProgress returns 0 whenever
            // the indicator reports its value as invalid.
            mBuildProgress.setValue(-1.0f);

            mPendingConstructionCosts = null;
        }

        /// <summary>
        /// Each call adds timeStep * 0.4 / mBuildStages of progress, so a 5-unit cost gains 0.08
        /// per unit of time. The stage is stages times progress rounded down, and a material is
        /// destroyed once it passes stages minus the materials left: with 5 materials the first
        /// goes at progress 0.2, the next at 0.4, at most one per call.
        /// </summary>
        public virtual bool updateBuild(float timeStep)
        {
            if (mBuildProgress.increase(timeStep * 0.4f / mBuildStages))
            {
                onBuilt();
                return true;
            }

            int progressStage = (int)(mBuildStages * mBuildProgress.getValue());
            if (mConstructionMaterials != null && progressStage > (mBuildStages - mConstructionMaterials.getCount()))
            {
                mConstructionMaterials.destroyLast();
            }

            return false;
        }

        public override string getDescription()
        {
            string description = base.getDescription();

            if (DebugManager.getInstance().showExtraDescriptionInfo())
            {
                description += "State: " + stateToString(mState) + "\n";

                description += "Position: " + getPosition() + "\n";

                if (mConstructionMaterials != null)
                {
                    description += "Construction materials: " + mConstructionMaterials.ToString() + "\n";
                }
            }

            return description;
        }

        public bool isBuilt() { return mState == BuildableState.Built; }
        public virtual Location getBuildLocation() { return Location.Exterior; }
        public virtual ResourceAmounts calculateCost() { return null; }

        /// <summary>
        /// Only built objects give anything back: each cost amount times 0.666, rounded to the
        /// nearest integer, so 10 becomes 7, 2 becomes 1 and 1 stays 1.
        /// </summary>
        public override ResourceAmounts calculateRecycleAmounts()
        {
            if (isBuilt())
            {
                ResourceAmounts amounts = calculateCost();
                foreach (ResourceAmount amount in amounts)
                {
                    amount.setAmount(Mathf.RoundToInt(amount.getAmount() * 0.666f));
                }
                return amounts;
            }
            return null;
        }

        public override ICollection<Indicator> getIndicators() { return mIndicators; }
        public bool isEnabled() { return mEnabled; }
        public virtual void setEnabled(bool enabled) { mEnabled = enabled; }
        public virtual bool canBeDisabled() { return true; }

        /// <summary>
        /// Writes a node named by name and tagged with the concrete type name; materials and
        /// pending costs are written only when present, and deserialize reads them only when their
        /// nodes exist.
        /// </summary>
        public virtual void serialize(XmlNode parent, string name)
        {
            XmlNode componentNode = Serialization.createNode(parent, name, this.GetType().Name);
            Serialization.serializeBool(componentNode, "enabled", mEnabled);
            Serialization.serializeInt(componentNode, "state", (int)mState);
            Serialization.serializeFloat(componentNode, "build-progress", mBuildProgress.getValue());
            if (mConstructionMaterials != null)
            {
                mConstructionMaterials.serialize(componentNode, "construction-materials");
            }

            if (mPendingConstructionCosts != null)
            {
                mPendingConstructionCosts.serialize(componentNode, "pending-construction-costs");
            }
        }

        /// <summary>
        /// Node names must match serialize; enabled, state and build-progress are read without
        /// checking that their nodes exist.
        /// </summary>
        public virtual void deserialize(XmlNode node)
        {
            mEnabled = Serialization.deserializeBool(node["enabled"]);
            mState = (BuildableState)Serialization.deserializeInt(node["state"]);
            mBuildProgress.setValue(Serialization.deserializeFloat(node["build-progress"]));
            if (node["construction-materials"] != null)
            {
                mConstructionMaterials = new ResourceArray();
                mConstructionMaterials.deserialize(node["construction-materials"]);
            }

            if (node["pending-construction-costs"] != null)
            {
                mPendingConstructionCosts = new ResourceAmounts(null);
                mPendingConstructionCosts.deserialize(node["pending-construction-costs"]);
            }
        }

        public virtual bool isDamaged(Specialization specialization) { return false; }
        public virtual bool repair(float amount) { return false; }

        /// <summary>
        /// Tints the placement preview at once: the red ColorInvalid when the spot is invalid,
        /// ColorPlacing otherwise.
        /// </summary>
        public void setValidPosition(bool validPosition)
        {
            mValidPosition = validPosition;
            setColor(!validPosition ? ColorInvalid : ColorPlacing, true);
        }

        public bool isValidPosition() { return mValidPosition; }

        public virtual void tick(float timeStep)
        {
            // If construction cancelled, set state back.
            if (mState == BuildableState.Building && !anyTargeters())
            {
                mState = BuildableState.Placed;
            }
        }

        public virtual bool isSurvivable(Character character) { return false; }
        public virtual ResourceType getRepairResource() { return null; }
        public virtual float getRepairRadius() { return getRadius(); }
        public virtual float getRepairTime() { return GameplayConstants.BuildableRepairTime; }

        /// <summary>
        /// Returns a point half a unit outside the object's radius on the line from currentPosition
        /// to the centre, with direction pointing towards the centre. With radius 2, centre at the
        /// origin and the character at (10,0,0), the target is (2.5,0,0) and direction is (-1,0,0).
        /// </summary>
        public virtual Vector3 getBuildTarget(Vector3 currentPosition, out Vector3 direction)
        {
            direction = (getPosition() - currentPosition).normalized;
            Vector3 target = getPosition() - direction * (getRadius() + 0.5f);
            return target;
        }

        /// <summary>
        /// Outdoor constructions are searched only while going outside is allowed; components are
        /// always searched. If both are found, distances get a 20-unit penalty, added to the
        /// construction for an exterior character and to the component otherwise: an exterior
        /// character 30 from a construction and 45 from a component compares 50 with 45 and picks
        /// the component.
        /// </summary>
        public static Buildable findAwaitingMaterials(Character character, ResourceType resourceType)
        {
            Buildable result = null;

            if (SecurityManager.getInstance().isGoingOutsideAllowed())
            {
                result = Construction.findConstructionAwaitingMaterials(character, resourceType);
            }

            Buildable component = ConstructionComponent.findComponentAwaitingMaterials(character, resourceType);
            if (result != null && component == null)
            {
                return result;
            }
            else if (result == null && component != null)
            {
                return component;
            }
            else if (result != null && component != null)
            {
                float dist, distComponent;
                dist = (result.getPosition() - character.getPosition()).magnitude;
                distComponent = (component.getPosition() - character.getPosition()).magnitude;

                // Add a bit of a bias (20m) to the other location types to keep them together.
                if (character.getLocation() == Location.Exterior)
                {
                    dist += 20.0f;
                }
                else
                {
                    distComponent += 20.0f;
                }

                return dist < distComponent ? result : component;
            }

            return null;
        }

        public static IList<Buildable> findAwaitingMaterials(Character character)
        {
            // Both searches add into one sorted list, and its values come back in ascending key
            // order.
            SortedList<float, Buildable> list = new SortedList<float, Buildable>(new DuplicateKeyComparer<float>());
            if (SecurityManager.getInstance().isGoingOutsideAllowed())
            {
                Construction.findConstructionAwaitingMaterials(character, list);
            }
            ConstructionComponent.findConstructionAwaitingMaterials(character, list);
            return list.Values;
        }

        /// <summary>
        /// Any value outside the four listed states, such as a bad number read back in deserialize,
        /// gives Unknown.
        /// </summary>
        public static string stateToString(BuildableState state)
        {
            switch (state)
            {
                case BuildableState.Placing:    return "Placing";
                case BuildableState.Placed:     return "Placed";
                case BuildableState.Building:   return "Building";
                case BuildableState.Built:      return "Built";
            }

            return "Unknown";
        }
    }
}
