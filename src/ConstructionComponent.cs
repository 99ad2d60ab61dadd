/*
 * Keeps a static registry of every component placed inside a construction, such as a machine or
 * piece of furniture in a building, plus a lookup from each component's root GameObject back to
 * the component. Static searches scan that registry so characters can pick a component to operate,
 * repair, feed, store into, consume from or select with the mouse. Instances come only from the
 * two create factories: the constructor registers the component, then either init fills it from a
 * ComponentType or deserialize fills it from XML, and postInit builds the model. update drives
 * tree growth, production, sparks and colour fading, while tick runs condition, warnings,
 * ownership, remote operation, surveillance and sound only once the component is built. Production
 * takes resources out of the embedded ResourceContainer and either embeds the output or drops it
 * near the component, and destroy unregisters the component and releases every module,
 * construction and owner linked to it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
    /// <summary>
    /// Represents a component as part of a construction, for example a generator in a power plant
    /// </summary>
    public class ConstructionComponent : Buildable
    {
        /// <summary>
        /// Every live component, in creation order. The constructor adds entries, destroy removes
        /// its own and clear empties the list. All static searches walk it by index, so ties go to
        /// the earlier entry.
        /// </summary>
        private static List<ConstructionComponent> mComponents = new List<ConstructionComponent>();
        /// <summary>
        /// Maps each component's root mObject to the component so find(GameObject) can resolve a
        /// hit object. The constructor and destroy keep it in step with mComponents, and the key
        /// stays valid only while mObject is not null.
        /// </summary>
        private static Dictionary<GameObject, ConstructionComponent> mComponentDictionary = new Dictionary<GameObject, ConstructionComponent>();
        /// <summary>
        /// Created on first use by addOwner or updateOwners, so it is null until then. destroy
        /// checks for null before telling owners.
        /// </summary>
        private List<Human> mOwners;  // owner(s) of the component
        /// <summary>
        /// Constructions this component watches. updateSurveyance fills it up to the type's
        /// surveyed count and empties it when the component is no longer used.
        /// </summary>
        private List<Construction> mSurveyedConstructions;
        /// <summary>
        /// Rebuilt from tagged children each time createModel runs, so indices always refer to the
        /// current model.
        /// </summary>
        private List<GameObject> mAnchorPoints;  // Transform children used for interaction point details
        private List<GameObject> mTransitionPoints;  // Transform children used for transition details
        /// <summary>
        /// Tagged children of the current model. getResourcePoint indexes it directly without
        /// wrapping.
        /// </summary>
        private List<GameObject> mResourcePoints;
        /// <summary>
        /// updateSparks reads entry 1 as the spark tip and entry 0 as the target, so spark models
        /// need at least two tagged particle points.
        /// </summary>
        private List<GameObject> mParticlePoints;
        /// <summary>
        /// Owning construction, fixed at construction time. Priority, survivability, location,
        /// power and water checks are delegated to it.
        /// </summary>
        private Construction mParentConstruction;
        /// <summary>
        /// Root object, parented under the construction and moved by setPosition and setRotation.
        /// isDestroyed treats null here as destroyed.
        /// </summary>
        private GameObject mObject;
        /// <summary>
        /// Visual model under mObject. createModel destroys and replaces it, once in postInit and
        /// again in onBuilt.
        /// </summary>
        private GameObject mModel;
        /// <summary>
        /// Optional tagged child that updateTree scales up as the component ages.
        /// </summary>
        private GameObject mTree;
        /// <summary>
        /// Embedded resources. It exists only if init saw an embedded resource count above zero, or
        /// if deserialize found a resource-container node, so many methods test it for null first.
        /// </summary>
        private ResourceContainer mResourceContainer;
        private ComponentType mComponentType;
        /// <summary>
        /// Progress of the current production cycle. completeProduction resets it to 0, and onBuilt
        /// sets it to 0 only when it is still invalid.
        /// </summary>
        private Indicator mProductionProgress;
        /// <summary>
        /// Starts at Indicator.InvalidValue and becomes 1 in init only for types that require
        /// maintenance, so isDamaged stays false for every other type.
        /// </summary>
        private Indicator mConditionIndicator;
        /// <summary>
        /// Anchor point to hand to the next user, kept in the range of mAnchorPoints by modulo.
        /// </summary>
        private int mInteractionPointIndex;
        /// <summary>
        /// Round-robin cursor over the floor positions chosen in produceResource.
        /// </summary>
        private int mNextProductionPosition;
        private float mUsageTime;
        /// <summary>
        /// Seconds accumulated while built, used for tree growth and saved. updateSparks also
        /// resets it to 0 when it creates sparks.
        /// </summary>
        private float mTime;
        private int mId;
        /// <summary>
        /// Which production entry to make when the type has FlagAlternativeProduction. It is saved
        /// and set through setProducedItemIndex.
        /// </summary>
        private int mProducedItemIndex;
        private MeshFilter[] mMeshFilters;
        /// <summary>
        /// Module this component is operating remotely. updateRemoteOperation sets and clears it,
        /// and clearRemoteModule drops it without notifying the module.
        /// </summary>
        private Module mRemoteModule;
        private Animation mAnimation;
        private ParticleSystemData mSparks;
        /// <summary>
        /// Colour currently applied to the model. updateTargetColor moves it toward mTargetColor.
        /// </summary>
        private Color mColor = ColorNormal;
        /// <summary>
        /// Colour the model is fading toward. setColor sets it, and updateWarnings does so on every
        /// tick.
        /// </summary>
        private Color mTargetColor = ColorNormal;
        private DescriptionItem mOxygenGenerationItem;
        private DescriptionItem mPowerGenerationItem;
        private DescriptionItem mWaterGenerationItem;
        private DescriptionItem mOwnedByDescriptionItem;
        private SoundDefinition mSound;
        /// <summary>
        /// Audio id of the spark loop, or InvalidId when no loop is playing. This allows at most
        /// one spark loop per component.
        /// </summary>
        private int mSparksSoundId = AudioSlot.InvalidId;
        /// <summary>
        /// Audio id of the component's own usage loop, or InvalidId. updateSound checks sibling
        /// components' ids here to avoid playing duplicates.
        /// </summary>
        private int mSoundId = AudioSlot.InvalidId;

        /// <summary>
        /// Find a component
        /// </summary>
        /// <param name="gameObject">GameObject of component to find</param>
        /// <returns>ConstructionComponent of the component specified</returns>
        public static ConstructionComponent find(GameObject gameObject)
        {
            // Returns null for objects never registered or already removed by destroy or clear.
            if (mComponentDictionary.ContainsKey(gameObject))
                return mComponentDictionary[gameObject];
            return null;
        }

        /// <summary>
        /// Find component awaiting materials for specified character
        /// </summary>
        /// <param name="character">Character to return component for</param>
        /// <param name="resourceType">Type of resource needed</param>
        /// <returns>ConstructionComponent awaiting component that character wants</returns>
        public static ConstructionComponent findComponentAwaitingMaterials(Character character, ResourceType resourceType)
        {
            // Delegates to the shared search helper over the registry. The cast is needed because
            // the helper works on the base Buildable type.
            return (ConstructionComponent)SearchUtil.findAwaitingMaterials(mComponents, character, resourceType);
        }

        /// <summary>
        /// Adds candidates to the caller's sorted list, keyed by a float score, instead of
        /// returning a single result, so callers can merge results with other buildable kinds.
        /// </summary>
        public static void findConstructionAwaitingMaterials(Character character, SortedList<float, Buildable> sortedList)
        {
            SearchUtil.findAwaitingMaterials(mComponents, character, sortedList);
        }

        /// <summary>
        /// Returns the result of the shared search over the registry for the given position, state
        /// and target limit.
        /// </summary>
        public static ConstructionComponent find(Vector3 position, BuildableState state, int maxTargets)
        {
            return (ConstructionComponent)SearchUtil.find(mComponents, position, state, maxTargets);
        }

        /// <summary>
        /// Returns the registry component that the shared search picks as waiting for a builder
        /// this character could become.
        /// </summary>
        public static ConstructionComponent findAwaitingBuilder(Character character)
        {
            return (ConstructionComponent)SearchUtil.findAwaitingBuilder(mComponents, character);
        }
        /// <summary>
        /// Picks the best operational component in a survivable construction that needs an operator
        /// of the given specialization and that nobody is using or heading to. The score is the
        /// straight distance plus 5 per unit of global stock of the first produced resource, so
        /// scarce outputs win. Example: a component 10 away whose output has 4 units in stock
        /// scores 30, while one 25 away with none in stock scores 25 and is chosen.
        /// </summary>
        public static ConstructionComponent findUnoperated(Character character, Specialization specialization, bool highPriority)
        {
            float minDistance = float.MaxValue;
            ConstructionComponent closest = null;
            // Global totals are fetched once, before the loop, rather than for each candidate.
            ResourceAmounts totalAmounts = Resource.getTotalAmounts();
            int count = mComponents.Count;
            for (int i = 0; i < count; ++i)
            {
                ConstructionComponent component = mComponents[i];
                if (component.isOperational() && component.getParentConstruction().isSurvivable(character))
                {
                    ComponentType componentType = component.getComponentType();
                    // requiresOperator also checks inputs and, for remote operators, that an
                    // unoperated module exists.
                    if (component.requiresOperator() && componentType.getOperatorSpecialization() == specialization)
                    {
                        // A count of zero means no character is using or targeting it, so two
                        // operators are never sent to the same component.
                        if (component.getPotentialUserCount(character) == 0)
                        {
                            // When highPriority is requested, only components of high-priority
                            // constructions qualify. Otherwise every construction does.
                            if (!highPriority || component.getParentConstruction().isHighPriority())
                            {
                                float distance = (component.getPosition() - character.getPosition()).magnitude;
                                // Prefer to produce resources that are scarce
                                ResourceType productionType = null;
                                // Components without production get no scarcity penalty and
                                // compete on distance alone.
                                if (componentType.getProduction() != null)
                                {
                                    // Only the first production entry counts toward scarcity.
                                    productionType = componentType.getProduction()[0].getResourceType();
                                    distance += totalAmounts.getAmount(productionType) * 5.0f;
                                }
                                if (distance < minDistance)
                                {
                                    minDistance = distance;
                                    closest = component;
                                }
                            }
                        }
                    }
                }
            }
            return closest;
        }

        public override bool isHighPriority()
        {
            return mParentConstruction.isHighPriority();
        }

        /// <summary>
        /// True only for types flagged as needing an operator. A producer also needs canProduce to
        /// hold, meaning its inputs are loaded. A type that operates a module remotely additionally
        /// needs some module of that type to be unoperated.
        /// </summary>
        private bool requiresOperator()
        {
            if (hasFlag(ComponentType.FlagRequiresOperator))
            {
                if (!mComponentType.isProducer() || canProduce())
                {
                    ModuleType moduleType = mComponentType.getOperatedModuleType();
                    if (moduleType == null)
                    {
                        return true;
                    }
                    else
                    {
                        Module unoperated = Module.findUnoperated(moduleType);
                        if (unoperated != null)
                        {
                            return true;
                        }

                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Survivability is that of the parent construction.
        /// </summary>
        public override bool isSurvivable(Character character)
        {
            return mParentConstruction.isSurvivable(character);
        }

        /// <summary>
        /// Finds the nearest operational, non-private component whose type has the given flag,
        /// whose type the character is not cooling down from, and which still has room for another
        /// user. Squared distance is enough because it is only compared, never added to.
        /// </summary>
        public static ConstructionComponent findFree(Character character, int flag)
        {
            float minDistance = float.MaxValue;
            ConstructionComponent closest = null;
            int count = mComponents.Count;
            for (int i = 0; i < count; ++i)
            {
                ConstructionComponent component = mComponents[i];
                if (component.isOperational() && component.mParentConstruction.isSurvivable(character) && !component.hasFlag(ComponentType.FlagPrivate))
                {
                    // A non-zero cooldown means the character used this type recently and must
                    // wait.
                    float usageTime = character.getUsageCooldown(component.getComponentType());
                    if (usageTime == 0.0f && component.getComponentType().hasFlag(flag))
                    {
                        // Counts users already there or on their way, so a component is skipped
                        // once it would be full.
                        if (component.getPotentialUserCount(character) < component.getMaxUsers())
                        {
                            float distance = (component.getPosition() - character.getPosition()).sqrMagnitude;
                            if (distance < minDistance)
                            {
                                minDistance = distance;
                                closest = component;
                            }
                        }
                    }
                }
            }
            return closest;
        }

        /// <summary>
        /// Same as findFree, but the match is on the resource the type consumes rather than on a
        /// flag.
        /// </summary>
        public static ConstructionComponent findPlaceToConsume(Character character, ResourceType resourceType)
        {
            float minDistance = float.MaxValue;
            ConstructionComponent closest = null;
            int count = mComponents.Count;
            for (int i = 0; i < count; ++i)
            {
                ConstructionComponent component = mComponents[i];
                if (component.isOperational() && component.mParentConstruction.isSurvivable(character) && !component.hasFlag(ComponentType.FlagPrivate))
                {
                    float usageTime = character.getUsageCooldown(component.getComponentType());
                    if (usageTime == 0.0f && component.getComponentType().getConsumedResource() == resourceType)
                    {
                        if (component.getPotentialUserCount(character) < component.getMaxUsers())
                        {
                            float distance = (component.getPosition() - character.getPosition()).sqrMagnitude;
                            if (distance < minDistance)
                            {
                                minDistance = distance;
                                closest = component;
                            }
                        }
                    }
                }
            }
            return closest;
        }

        /// <summary>
        /// Picks a damaged built component of the given specialization that nobody is using or
        /// heading to. The score is the distance minus the high-priority offset, minus 20 for
        /// extremely low condition or 10 for very low. Example, ignoring priority: a component 30
        /// away in extremely low condition scores 10 and beats one 15 away that is merely low,
        /// which scores 15.
        /// </summary>
        public static ConstructionComponent findDamaged(Character character, Specialization specialization)
        {
            float minDistance = float.MaxValue;
            ConstructionComponent closest = null;
            int count = mComponents.Count;
            for (int i = 0; i < count; ++i)
            {
                ConstructionComponent component = mComponents[i];
                // isDamaged already demands a valid condition value that is not optimal and a
                // matching operator specialization.
                if (component.isDamaged(specialization) && component.isBuilt())
                {
                    if (component.getPotentialUserCount(character) == 0)
                    {
                        float distance = (component.getPosition() - character.getPosition()).magnitude;
                        if (component.isHighPriority())
                        {
                            distance -= GameplayConstants.HighPriorityDistanceOffset;
                        }
                        // The extremely-low test comes first, so the two bonuses never add up.
                        if (component.mConditionIndicator.isExtremelyLow())
                        {
                            distance -= 20;
                        }
                        else if (component.mConditionIndicator.isVeryLow())
                        {
                            distance -= 10;
                        }
                        if (distance < minDistance)
                        {
                            minDistance = distance;
                            closest = component;
                        }
                    }
                }
            }
            return closest;
        }

        /// <summary>
        /// Finds an operational transformer that is under its manufacture limit and whose predicted
        /// needs include the resource. Fuller containers are penalised by 50 times the storage
        /// ratio. Example: one 10 away and half full scores 35, while an empty one 30 away scores
        /// 30 and wins.
        /// </summary>
        public static ConstructionComponent findTransformer(Character character, ResourceType resourceType)
        {
            float minDistanceToTransformer = float.MaxValue;
            ConstructionComponent closest = null;
            int count = mComponents.Count;
            for (int i = 0; i < count; ++i)
            {
                ConstructionComponent component = mComponents[i];
                if (component.isOperational() && component.getComponentType().isTransformer() && ManufactureLimits.getInstance().isUnderLimit(component))
                {
                    // Predicted needs already leave out space taken by characters heading there
                    // and ingredients others are bringing. Null means nothing is needed.
                    List<ResourceType> predictedNeededResources = component.getPredictedNeededResources(character);
                    if (predictedNeededResources != null && predictedNeededResources.Contains(resourceType))
                    {
                        float distToTransformer = (character.getPosition() - component.getPosition()).magnitude;
                        // Returns 1 when there is no container, so such components get the full 50
                        // penalty.
                        float storageRatio = component.getStorageRatio();
                        float distScore = distToTransformer + (storageRatio * 50.0f);
                        if (distScore < minDistanceToTransformer)
                        {
                            minDistanceToTransformer = distScore;
                            closest = component;
                        }
                    }
                }
            }
            return closest;
        }

        /// <summary>
        /// Collects every operational transformer with at least one predicted need, each with its
        /// distance and need list. Unlike findTransformer it applies no manufacture limit and no
        /// scoring.
        /// </summary>
        public static TransformerList findTransformers(Character character)
        {
            TransformerList transformerList = new TransformerList();
            Vector3 position = character.getPosition();
            int count = mComponents.Count;
            for (int i = 0; i < count; ++i)
            {
                ConstructionComponent component = mComponents[i];
                if (component.isOperational() && component.getComponentType().isTransformer())
                {
                    List<ResourceType> predictedNeededResources = component.getPredictedNeededResources(character);
                    if (predictedNeededResources != null && predictedNeededResources.Count > 0)
                    {
                        TransformerEntry transformerEntry = new TransformerEntry(component, (position - component.getPosition()).magnitude, predictedNeededResources);
                        transformerList.add(transformerEntry);
                    }
                }
            }
            return transformerList;
        }

        /// <summary>
        /// Empties both registries without calling destroy on any component, so their GameObjects
        /// and links are left as they are.
        /// </summary>
        public static void clear()
        {
            mComponentDictionary.Clear();
            mComponents.Clear();
        }

        /// <summary>
        /// Find operational component of type ComponentType
        /// </summary>
        /// <param name="componentType">ComponentType of component to find</param>
        /// <returns>ConstructionComponent of operational component of specified type</returns>
        public static ConstructionComponent findOperational(ComponentType componentType)
        {
            // Returns the first match in registry order, not the nearest one, or null if none is
            // operational.
            int count = mComponents.Count;
            for (int i = 0; i < count; ++i)
            {
                ConstructionComponent component = mComponents[i];
                if (component.isOperational() && component.getComponentType() == componentType)
                {
                    return component;
                }
            }
            return null;
        }

        /// <summary>
        /// Linear scan by id. Returns null when no component has that id.
        /// </summary>
        public static ConstructionComponent find(int id)
        {
            int count = mComponents.Count;
            for (int i = 0; i < count; ++i)
            {
                ConstructionComponent component = mComponents[i];
                if (component.getId() == id)
                {
                    return component;
                }
            }
            return null;
        }

        /// <summary>
        /// Runs updateRemoteOperation on every component so that remote module links match the
        /// interactions present after loading.
        /// </summary>
        public static void onPostLoad()
        {
            int count = mComponents.Count;
            for (int i = 0; i < count; ++i)
            {
                ConstructionComponent component = mComponents[i];
                component.updateRemoteOperation();
            }
        }

        /// <summary>
        /// Finds the nearest operational component whose type stores the resource and whose free
        /// slots exceed the number of characters already heading there. Example: 2 free slots with
        /// 2 characters inbound is skipped, but 3 free slots with 2 inbound qualifies.
        /// </summary>
        public static ConstructionComponent findStorage(Character character, ResourceType resourceType)
        {
            float minDistance = float.MaxValue;
            ConstructionComponent closest = null;
            Vector3 position = character.getPosition();
            int count = mComponents.Count;
            for (int i = 0; i < count; ++i)
            {
                ConstructionComponent component = mComponents[i];
                if (component.isOperational())
                {
                    List<ResourceType> storedResources = component.getComponentType().getStoredResources();
                    if (storedResources != null && storedResources.Contains(resourceType))
                    {
                        int freeSpace = component.mResourceContainer.getSpaceLeft();
                        int potentialDumpCount = component.getPotentialUserCount(character);
                        if (freeSpace > potentialDumpCount)
                        {
                            float distance = (component.getPosition() - position).sqrMagnitude;
                            if (distance < minDistance)
                            {
                                closest = component;
                                minDistance = distance;
                            }
                        }
                    }
                }
            }
            return closest;
        }

        /// <summary>
        /// Counts as built only if operational, which requires power, being enabled and water where
        /// needed, not just a finished build.
        /// </summary>
        public static bool isComponentTypeBuilt(ComponentType componentType)
        {
            int count = mComponents.Count;
            for (int i = 0; i < count; ++i)
            {
                if (mComponents[i].getComponentType() == componentType && mComponents[i].isOperational())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True if any component of the type is still in the Placed state, that is, placed but not
        /// yet built.
        /// </summary>
        public static bool isComponentTypePlaced(ComponentType componentType)
        {
            int count = mComponents.Count;
            for (int i = 0; i < count; ++i)
            {
                if (mComponents[i].getComponentType() == componentType && mComponents[i].getState() == BuildableState.Placed)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true when the registry is empty.
        /// </summary>
        public static bool allBuilt()
        {
            for (int i = 0; i < mComponents.Count; ++i)
            {
                if (!mComponents[i].isBuilt())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Ray-tests each component's mesh bounds and returns the nearest hit, skipping components
        /// whose parent construction reports isTopOn. With no hit it returns null and sets distance
        /// to positive infinity.
        /// </summary>
        public static ConstructionComponent selectionCastAll(Ray ray, out float distance)
        {
            int count = mComponents.Count;
            float shortedDistance = float.PositiveInfinity;
            ConstructionComponent closestComponent = null;
            for (int i = 0; i < count; ++i)
            {
                // Ignore top constructions
                if (!mComponents[i].getParentConstruction().isTopOn())
                {
                    float componentDistance = float.PositiveInfinity;
                    // selectionCast measures distance in the mesh's local space, so the comparison
                    // assumes similar scales across components.
                    if (mComponents[i].selectionCast(ray, out componentDistance))
                    {
                        if (componentDistance < shortedDistance)
                        {
                            shortedDistance = componentDistance;
                            closestComponent = mComponents[i];
                        }
                    }
                }
            }
            distance = shortedDistance;
            return closestComponent;
        }

        /// <summary>
        /// Counts components of the type in any state, placed or built.
        /// </summary>
        public static int getCountOfType(ComponentType componentType)
        {
            int count = mComponents.Count;
            int found = 0;
            for (int i = 0; i < count; ++i)
            {
                if (mComponents[i].getComponentType() == componentType)
                {
                    ++found;
                }
            }
            return found;
        }

        /// <summary>
        /// Like getCountOfType, but only operational components count.
        /// </summary>
        public static int getOperationalCountOfType(ComponentType componentType)
        {
            int count = mComponents.Count;
            int found = 0;
            for (int i = 0; i < count; ++i)
            {
                if (mComponents[i].getComponentType() == componentType && mComponents[i].isOperational())
                {
                    ++found;
                }
            }
            return found;
        }

        /// <summary>
        /// Enables or disables every component's Animation to match the paused flag, so usage
        /// animations freeze while the game is paused.
        /// </summary>
        public static void onTimeScaleChanged(float timeScale, bool paused)
        {
            for (int i = 0; i < mComponents.Count; ++i)
            {
                ConstructionComponent component = mComponents[i];
                Animation animation = component.mAnimation;
                if (animation != null)
                {
                    animation.enabled = !paused;
                }
            }
        }

        /// <summary>
        /// Builds a new component from a type. The order matters: the constructor registers it,
        /// init sets the type, container, condition and a fresh id, and postInit, which needs the
        /// type, builds the model. Neither onPlaced nor onBuilt is called here.
        /// </summary>
        public static ConstructionComponent create(Construction construction, ComponentType componentType)
        {
            ConstructionComponent component = new ConstructionComponent(construction);
            component.init(componentType);
            component.postInit();
            return component;
        }

        /// <summary>
        /// Rebuilds a component from saved XML. deserialize must run before postInit because
        /// postInit reads the type. Built components replay onPlaced then onBuilt, so the
        /// under-construction material is applied first and then replaced by the fresh model that
        /// onBuilt creates.
        /// </summary>
        public static ConstructionComponent create(Construction construction, XmlNode node)
        {
            ConstructionComponent component = new ConstructionComponent(construction);
            component.deserialize(node);
            component.postInit();
            if (component.mState == BuildableState.Built)
            {
                component.onPlaced();
                component.onBuilt();
            }
            else
            {
                component.onPlaced();
            }
            return component;
        }

        /// <summary>
        /// Registers the component in both registries as soon as the root object exists, making it
        /// findable before init or deserialize run. The condition indicator starts invalid until
        /// init or deserialize sets it.
        /// </summary>
        private ConstructionComponent(Construction construction)
        {
            mParentConstruction = construction;
            mObject = new GameObject();
            mObject.transform.parent = mParentConstruction.getGameObject().transform;
            mComponentDictionary.Add(mObject, this);
            mComponents.Add(this);
            mProductionProgress = new Indicator(StringList.get("production_progress"), ResourceList.StaticIcons.Build, IndicatorType.Progress);
            mConditionIndicator = new Indicator(StringList.get("condition"), ResourceList.StaticIcons.Condition, IndicatorType.Condition, Indicator.InvalidValue);
        }

        /// <summary>
        /// The container is sized by the type's embedded resource count and created only when that
        /// count is above zero. Condition starts full only for maintenance types, and each call
        /// draws a new id from the id generator.
        /// </summary>
        private void init(ComponentType componentType)
        {
            mComponentType = componentType;
            if (componentType.getEmbeddedResourceCount() > 0)
            {
                mResourceContainer = new ResourceContainer(componentType.getEmbeddedResourceCount(), this);
            }
            if (mComponentType.requiresMaintenance())
            {
                mConditionIndicator.setValue(1.0f);
            }
            mId = Singleton<IdGenerator>.getInstance().generate();
        }

        /// <summary>
        /// Destroys any existing model first, so the rebuild in onBuilt drops the
        /// under-construction model. The auto anchor is generated before the tagged lookups so that
        /// the lookups find it among the anchor points. Physics is turned off on the model.
        /// </summary>
        private void createModel()
        {
            if (mModel != null)
            {
                UnityEngine.Object.Destroy(mModel);
            }
            // SetParent with worldPositionStays false keeps the model's local placement relative
            // to mObject.
            mModel = mComponentType.createModel();
            mModel.transform.SetParent(mObject.transform, false);
            mModel.name = "Component Model";
            mModel.disablePhysics();
            if (mComponentType.hasFlag(ComponentType.FlagAutoAnchor))
            {
                generateAnchorPoint();
            }
            // Mesh filters, the animation and the tagged lists all come from the new model, so
            // references to an older model become stale here.
            mMeshFilters = mModel.GetComponentsInChildren<MeshFilter>();
            mAnimation = mModel.GetComponent<Animation>();
            mAnchorPoints = mModel.findTaggedObjects("AnchorPoint");
            mTransitionPoints = mModel.findTaggedObjects("TransitionPoint");
            mResourcePoints = mModel.findTaggedObjects("ResourcePoint");
            mParticlePoints = mModel.findTaggedObjects("ParticlePoint");
            mTree = mModel.findTaggedObject("Tree");
        }

        /// <summary>
        /// Requires mComponentType to be set already. It names the root object, builds the model,
        /// warns about animation settings that don't match Play Automatically off and culling Based
        /// On Renderers, adds an oxygen description when the component generates or uses oxygen at
        /// this moment, and caches the usage sound.
        /// </summary>
        private void postInit()
        {
            mObject.name = "Component (" + mComponentType.getName() + ")";
            createModel();
            Animation animation = mModel.GetComponent<Animation>();
            if (animation != null)
            {
                if (animation.playAutomatically)
                {
                    Debug.LogWarning("Component " + getName() + " is tagged as Play Automatically");
                }
                if (animation.cullingType != AnimationCullingType.BasedOnRenderers)
                {
                    Debug.LogWarning("Component " + getName() + " animation culling is not Based On Renderers");
                }
            }

            float oxygenGeneration = getOxygenGeneration();
            // The item is only created if oxygen generation is non-zero when postInit runs.
            // updateOxygenDescription later refreshes its text, icon and tooltip.
            if (oxygenGeneration != 0.0f)
            {
                mOxygenGenerationItem = new DescriptionItem();
                mDescriptionItems.add(mOxygenGenerationItem);
                updateOxygenDescription();
            }

            mSound = SoundList.getInstance().getComponentSound(mComponentType);
        }

        /// <summary>
        /// Places an anchor from the component's position relative to its construction. If |x| is
        /// below 2 the anchor sits on the x axis, 1.25 toward the centre. Otherwise if |z| is below
        /// 2 it sits on the z axis. Otherwise it sits diagonally at the signs of x and z. Example:
        /// local (3, 0, 1) fails the x test, passes the z test and gives (0, 0, -1.25).
        /// </summary>
        private void generateAnchorPoint()
        {
            Vector3 localPosition = getParentConstruction().getTransform().InverseTransformPoint(getPosition());
            float offset = 1.0f;
            float margin = 0.25f;
            float anchorOffset = offset + margin;
            GameObject anchor = new GameObject();
            anchor.name = "Auto Generated Anchor";
            Vector3 anchorPosition;
            if (Mathf.Abs(localPosition.x) < (offset * 2.0f))
            {
                anchorPosition = new Vector3(-Mathf.Sign(localPosition.x) * anchorOffset, 0.0f, 0.0f);
            }
            else if (Mathf.Abs(localPosition.z) < (offset * 2.0f))
            {
                anchorPosition = new Vector3(0.0f, 0.0f, -Mathf.Sign(localPosition.z) * anchorOffset);
            }
            else
            {
                anchorPosition = new Vector3(Mathf.Sign(localPosition.x) * anchorOffset, 0.0f, Mathf.Sign(localPosition.z) * anchorOffset);
            }
            anchor.tag = "AnchorPoint";
            // The world position set here becomes the local position once SetParent runs with
            // worldPositionStays false.
            anchor.transform.position = anchorPosition;
            // The anchor faces back toward the model's origin.
            anchor.transform.forward = -anchorPosition.normalized;
            anchor.transform.SetParent(mModel.transform, false);
        }

        /// <summary>
        /// Feeds the build ratio into the Progress shader property of the model's first material,
        /// which is the under-construction copy made in onPlaced, before the base class advances
        /// the build.
        /// </summary>
        public override bool updateBuild(float timeStep)
        {
            Material material = mModel.getFirstMaterial();
            material.SetFloat(ShaderProperty.Progress, mBuildProgress.getRatio());
            return base.updateBuild(timeStep);
        }

        public override float getOutlineWidth()
        {
            return 0.25f;
        }

        /// <summary>
        /// Storage types return their full stored list while the container has space. Consumers
        /// return null when full. A type needing several inputs, without alternative consumption,
        /// returns only the types missing from the container, which can be an empty list. Otherwise
        /// the whole consumption list is returned.
        /// </summary>
        public List<ResourceType> getNeededResources()
        {
            List<ResourceType> storedResources = mComponentType.getStoredResources();
            if (storedResources != null)
            {
                // Assumes storage types always have a container, since there is no null check on
                // this path.
                return mResourceContainer.isSpaceAvailable() ? storedResources : null;
            }

            List<ResourceType> resourceConsumption = mComponentType.getResourceConsumption();
            if (resourceConsumption != null && mResourceContainer != null)
            {
                if (mResourceContainer.isSpaceAvailable())
                {
                    if (resourceConsumption.Count > 1 && !mComponentType.hasFlag(ComponentType.FlagAlternativeConsumption))
                    {
                        List<ResourceType> actuallyNeededResources = new List<ResourceType>();
                        for (int i = 0; i < resourceConsumption.Count; ++i)
                        {
                            ResourceType neededResourceType = resourceConsumption[i];
                            Resource resource = mResourceContainer.findResource(neededResourceType);
                            if (resource == null)
                            {
                                actuallyNeededResources.Add(neededResourceType);
                            }
                        }
                        return actuallyNeededResources;
                    }
                    return resourceConsumption;
                }
            }
            return null;
        }

        /// <summary>
        /// Like getNeededResources, but it also counts characters already heading here. Storage and
        /// single or alternative consumers need potential users below the free slots. Example: 2
        /// free slots with 1 inbound still accepts, with 2 inbound it returns null. Multi-input
        /// types return only the missing ingredients nobody is delivering, and null rather than an
        /// empty list when none remain.
        /// </summary>
        public List<ResourceType> getPredictedNeededResources(Character character)
        {
            List<ResourceType> storedResources = mComponentType.getStoredResources();
            if (storedResources != null)
            {
                int potentialDumpCount = getPotentialUserCount(character);
                return (potentialDumpCount < mResourceContainer.getSpaceLeft()) ? storedResources : null;
            }

            List<ResourceType> resourceConsumption = mComponentType.getResourceConsumption();
            if (resourceConsumption != null && mResourceContainer != null)
            {
                if (mResourceContainer.isSpaceAvailable())
                {
                    if (resourceConsumption.Count > 1 && !mComponentType.hasFlag(ComponentType.FlagAlternativeConsumption))
                    {
                        int potentialDumpCount = getPotentialUserCount(character);
                        if (potentialDumpCount < mResourceContainer.getSpaceLeft())
                        {
                            List<ResourceType> actuallyNeededResources = null;
                            for (int i = 0; i < resourceConsumption.Count; ++i)
                            {
                                ResourceType neededResourceType = resourceConsumption[i];
                                Resource resource = mResourceContainer.findResource(neededResourceType);
                                // A type already present or already being brought by a targeter,
                                // as reported by anyTargetersDeliveringResource for this
                                // character, is left out.
                                if (resource == null && !anyTargetersDeliveringResource(neededResourceType, character))
                                {
                                    if (actuallyNeededResources == null)
                                    {
                                        actuallyNeededResources = new List<ResourceType>();
                                    }
                                    actuallyNeededResources.Add(neededResourceType);
                                }
                            }
                            return actuallyNeededResources;
                        }
                    }
                    else
                    {
                        int freeSpace = mResourceContainer.getSpaceLeft();
                        int potentialDumpCount = getPotentialUserCount(character);
                        if (potentialDumpCount < freeSpace)
                        {
                            return resourceConsumption;
                        }
                    }
                }
            }
            return null;
        }

        public bool contains(ResourceType resourceType)
        {
            return mResourceContainer != null && mResourceContainer.contains(resourceType);
        }

        public Resource extractResource(ResourceType resourceType)
        {
            if (mResourceContainer != null)
            {
                return mResourceContainer.extract(resourceType);
            }
            return null;
        }

        /// <summary>
        /// The container is hidden until the component is built, so callers see null during
        /// construction.
        /// </summary>
        public override ResourceContainer getResourceContainer()
        {
            if (isBuilt())
            {
                return mResourceContainer;
            }
            return null;
        }

        /// <summary>
        /// World position of the root object.
        /// </summary>
        public override Vector3 getPosition()
        {
            return mObject.transform.position;
        }

        /// <summary>
        /// Yaw in degrees relative to the parent construction.
        /// </summary>
        public float getRotation()
        {
            return mObject.transform.localRotation.eulerAngles.y;
        }

        public override Texture2D getIcon()
        {
            return mComponentType.getIcon();
        }

        public override string getName()
        {
            return mComponentType.getName();
        }

        /// <summary>
        /// Interior or exterior location is that of the parent construction.
        /// </summary>
        public override Location getLocation()
        {
            return mParentConstruction.getLocation();
        }

        /// <summary>
        /// With the debug option on, appends each non-zero status recovery time, usage limits,
        /// current usage time, condition decay time and production period, one per line, to the
        /// base description.
        /// </summary>
        public override string getDescription()
        {
            string text = base.getDescription();
            if (Singleton<DebugManager>.getInstance().showExtraDescriptionInfo())
            {
                // Status recovery time
                for (int i = 0; i < (int)CharacterIndicator.EndOfList; ++i)
                {
                    CharacterIndicator indicator = (CharacterIndicator)i;
                    float time = mComponentType.getStatusRecoveryTime(indicator);
                    if (time > 0.0f)
                    {
                        text += indicator.ToString() + " recovery: " + time + "s\n";
                    }
                }
                float maxUsageTime = mComponentType.getMaxUsageTime();
                if (maxUsageTime > 0.0f)
                {
                    text += "Max usage time: " + maxUsageTime + "s\n";
                }
                float cooldown = mComponentType.getUsageCooldown();
                if (cooldown > 0.0f)
                {
                    text += "Usage cooldown: " + cooldown + "s\n";
                }
                if (mUsageTime > 0.0f)
                {
                    text += "Usage time: " + mUsageTime.ToString("n2") + "s\n";
                }
                float decayTime = mComponentType.getConditionDecayTime();
                if (decayTime > 0.0f)
                {
                    text += "Condition decay time: " + decayTime.ToString() + "s\n";
                }
                float productionPeriod = mComponentType.getResourceProductionPeriod();
                if (productionPeriod > 0.0f)
                {
                    text += "Production period: " + productionPeriod.ToString("n2") + "s\n";
                }
            }
            return text;
        }

        public override GameObject getGameObject()
        {
            return mObject;
        }

        public override GameObject getSelectionModel()
        {
            return mModel;
        }

        /// <summary>
        /// Returns the tallest mesh's full height plus 0.5, never less than 1. Example: mesh
        /// extents.y of 0.8 gives 2.1. Shared mesh bounds are in mesh space, so the transform's
        /// scale is not applied.
        /// </summary>
        public override float getHeight()
        {
            if (mMeshFilters != null)
            {
                float height = 1.0f;
                for (int i = 0; i < mMeshFilters.Length; ++i)
                {
                    height = Mathf.Max(mMeshFilters[i].sharedMesh.bounds.extents.y * 2.0f + 0.5f, height);
                }
                return height;
            }
            return 1.0f;
        }

        /// <summary>
        /// Help id from the type's class name. Relaxing types come first, then class names
        /// containing Pad other than the medicinal pad, then names containing Table. Anything else
        /// uses its class name as is.
        /// </summary>
        public override string getHelpId()
        {
            if (hasFlag(ComponentType.FlagRelaxing))
                return "LeisureComponent";
            if (mComponentType.GetType().Name.Contains("Pad") && mComponentType != TypeList<ComponentType, ComponentTypeList>.find<MedicinalPad>())
                return "VegetablePad";
            if (mComponentType.GetType().Name.Contains("Table"))
                return "Table";
            return mComponentType.GetType().Name;
        }

        public override float getRadius()
        {
            return mComponentType.getRadius();
        }

        /// <summary>
        /// The base call appends this component's element to parent, so LastChild is that element
        /// and the fields below go inside it. The container is written only if it exists, which
        /// matches the optional read in deserialize.
        /// </summary>
        public override void serialize(XmlNode parent, string name)
        {
            base.serialize(parent, name);
            XmlNode node = parent.LastChild;
            Serialization.serializeInt(node, "id", mId);
            Serialization.serializeString(node, "component-type", mComponentType.GetType().Name);
            Serialization.serializeVector3(node, "position", mObject.transform.position);
            Serialization.serializeQuaternion(node, "orientation", mObject.transform.localRotation);
            Serialization.serializeFloat(node, "condition", mConditionIndicator.getValue());
            Serialization.serializeFloat(node, "production-progress", mProductionProgress.getValue());
            Serialization.serializeFloat(node, "time", mTime);
            Serialization.serializeBool(node, "enabled", mEnabled);
            Serialization.serializeInt(node, "produced-item-index", mProducedItemIndex);
            if (mResourceContainer != null)
            {
                mResourceContainer.serialize(node, "resource-container");
            }
        }

        /// <summary>
        /// Restores state without calling init, so the id comes from the save and not the
        /// generator. A missing time node leaves mTime unchanged. The container is rebuilt only
        /// when a resource-container node is present, otherwise it stays null.
        /// </summary>
        public override void deserialize(XmlNode node)
        {
            base.deserialize(node);
            mId = Serialization.deserializeId(node["id"]);
            mComponentType = TypeList<ComponentType, ComponentTypeList>.find(Serialization.deserializeString(node["component-type"]));
            mObject.transform.position = Serialization.deserializeVector3(node["position"]);
            mObject.transform.localRotation = Serialization.deserializeQuaternion(node["orientation"]);
            mConditionIndicator.setValue(Serialization.deserializeFloat(node["condition"]));
            mProductionProgress.setValue(Serialization.deserializeFloat(node["production-progress"]));
            mProducedItemIndex = Serialization.deserializeInt(node["produced-item-index"]);
            if (node["time"] != null)
            {
                mTime = Serialization.deserializeFloat(node["time"]);
            }
            mEnabled = Serialization.deserializeBool(node["enabled"]);
            XmlNode resourceContainerNode = node["resource-container"];
            if (resourceContainerNode != null)
            {
                mResourceContainer = new ResourceContainer(this);
                mResourceContainer.deserialize(resourceContainerNode);
            }
        }

        /// <summary>
        /// Each component gets its own instance of the under-construction material, carrying the
        /// model's texture, so the Progress value set in updateBuild does not leak to other
        /// components.
        /// </summary>
        public override void onPlaced()
        {
            Material constructionMaterial = UnityEngine.Object.Instantiate(ResourceList.getInstance().Materials.ComponentUnderConstruction);
            constructionMaterial.mainTexture = mModel.getFirstMaterial().mainTexture;
            mModel.setMaterialRecursive(constructionMaterial, false);
            base.onPlaced();
        }

        /// <summary>
        /// Without immediate, only the target changes and updateTargetColor fades toward it. With
        /// immediate the colour applies at once, limited to the components layer once built, or to
        /// all layers (-1) while under construction.
        /// </summary>
        public override void setColor(Color color, bool immediate = false)
        {
            mTargetColor = color;
            if (immediate)
            {
                mColor = color;
                mModel.setColorRecursive(color, isBuilt() ? Constants.LayerMaskComponents : -1);
            }
        }

        /// <summary>
        /// Power-off colour whenever isOperational fails, for any reason, including no water or
        /// being disabled.
        /// </summary>
        public Color calculateColor()
        {
            return isOperational() == false ? ColorPowerOff : ColorNormal;
        }

        /// <summary>
        /// Runs after the base build completes. It swaps in a fresh model on the components layer,
        /// adds consumption items only when power or water generation is negative (shown as a
        /// positive usage), an operator item for non-producers only, and speed and relaxing flags.
        /// It then notifies the parent, prepares the production indicator and finally registers
        /// both indicators.
        /// </summary>
        public override void onBuilt()
        {
            base.onBuilt();
            createModel();
            mObject.setLayerRecursive(Constants.LayerComponents);
            int powerGeneration = mComponentType.getPowerGeneration();
            if (powerGeneration < 0)
            {
                mPowerGenerationItem = new DescriptionItem(Util.gridResourceToString(-powerGeneration), ResourceList.StaticIcons.PowerConsumption, StringList.get("tooltip_power_consumption", Util.powerToString(-powerGeneration)), null);
                mDescriptionItems.add(mPowerGenerationItem);
            }
            int waterGeneration = mComponentType.getWaterGeneration();
            if (waterGeneration < 0.0f)
            {
                mWaterGenerationItem = new DescriptionItem(Util.gridResourceToString(-waterGeneration), ResourceList.StaticIcons.WaterConsumption, StringList.get("tooltip_water_consumption") + ": " + Util.gridResourceToString(-waterGeneration), null);
                mDescriptionItems.add(mWaterGenerationItem);
            }
            Specialization specialization = mComponentType.getOperatorSpecialization();
            if (specialization != null && mComponentType.getProduction() == null)
            {
                mDescriptionItems.add(new DescriptionItem(string.Empty, specialization.getIcon(), StringList.get("tooltip_operator") + " " + specialization.getName(Human.Gender.Unknown), null));
            }
            if (hasFlag(ComponentType.FlagSlowProduction))
            {
                mDescriptionItems.add(new DescriptionItem(string.Empty, ResourceList.StaticIcons.SlowProduction, StringList.get("tooltip_slow_production"), null));
            }
            if (hasFlag(ComponentType.FlagFastProduction))
            {
                mDescriptionItems.add(new DescriptionItem(string.Empty, ResourceList.StaticIcons.FastProduction, StringList.get("tooltip_fast_production"), null));
            }
            if (hasFlag(ComponentType.FlagRelaxing))
            {
                mDescriptionItems.add(DescriptionItem.Relaxing);
            }
            mParentConstruction.onComponentBuilt();
            if (mComponentType.isProducer())
            {
                // A loaded save already set a valid progress, so only freshly built producers
                // start at 0.
                if (!mProductionProgress.isValidValue())
                {
                    mProductionProgress.setValue(0.0f);
                }
                List<ProductionItem> production = mComponentType.getProduction();
                if (production != null)
                {
                    // The progress icon shows the first production entry. setProducedItemIndex can
                    // change it later for alternative production.
                    mProductionProgress.setIcon(production[0].getIcon());
                }
            }
            mIndicators.Add(mConditionIndicator);
            mIndicators.Add(mProductionProgress);
        }

        public Construction getParentConstruction()
        {
            return mParentConstruction;
        }

        /// <summary>
        /// Runs every update step regardless of build state. Each helper applies its own build or
        /// operational check.
        /// </summary>
        public void update(float timeStep)
        {
            updateTree(timeStep);
            updateProduction(timeStep);
            updateSparks();
            updateTargetColor(timeStep);
        }

        /// <summary>
        /// Time accumulates only while built. The tree grows linearly from 0 to full size over
        /// TreeGrowthTime. Example: at half the growth time the scale is 0.5. After that the scale
        /// stays at the last value set.
        /// </summary>
        private void updateTree(float timeStep)
        {
            if (isBuilt())
            {
                mTime += timeStep;
                if (mTree != null)
                {
                    if (mTime < GameplayConstants.TreeGrowthTime)
                    {
                        mTree.transform.localScale = Vector3.one * mTime / GameplayConstants.TreeGrowthTime;
                    }
                }
            }
        }

        /// <summary>
        /// Everything after the base tick needs a finished component, so it only runs once built.
        /// </summary>
        public override void tick(float timeStep)
        {
            base.tick(timeStep);
            if (isBuilt())
            {
                updateCondition(timeStep);
                updateWarnings();
                updateDescriptionItems();
                updateOwners();
                updateOxygenDescription();
                updateAnimation();
                updateRemoteOperation();
                updateSurveyance();
                updateSound();
            }
        }

        /// <summary>
        /// Shows the absolute value. A positive value uses generation icons and text, while zero or
        /// negative uses consumption, which for trees changes between day and night.
        /// </summary>
        private void updateOxygenDescription()
        {
            if (mOxygenGenerationItem != null)
            {
                float oxygenGeneration = getOxygenGeneration();
                mOxygenGenerationItem.setText(Mathf.Abs(oxygenGeneration).ToString());
                mOxygenGenerationItem.setIcon((oxygenGeneration > 0) ? ResourceList.StaticIcons.OxygenGeneration : ResourceList.StaticIcons.OxygenConsumption);
                string oxygenString = (oxygenGeneration > 0) ? "tooltip_oxygen_generation" : "tooltip_oxygen_consumption";
                mOxygenGenerationItem.setTooltip(StringList.get(oxygenString, Mathf.Abs(oxygenGeneration)));
            }
        }

        /// <summary>
        /// The model's animation plays while anyone interacts with the component and stops
        /// otherwise.
        /// </summary>
        private void updateAnimation()
        {
            if (anyInteractions() && mModel != null)
            {
                if (mAnimation != null && !mAnimation.isPlaying)
                {
                    mAnimation.Play();
                }
            }
            else if (mAnimation != null && mAnimation.isPlaying)
            {
                mAnimation.Stop();
            }
        }

        /// <summary>
        /// Only for operational types with FlagSparks. While in use, a particle effect is created
        /// once, parented to the tip point, and emits only while the tip is within the target's x
        /// scale of the target. Example: a target scale x of 0.3 means the tip must be closer than
        /// 0.3 units. When the interaction ends the effect is stopped and released, and the spark
        /// sound stops.
        /// </summary>
        private void updateSparks()
        {
            if (hasFlag(ComponentType.FlagSparks))
            {
                if (isOperational())
                {
                    if (anyInteractions())
                    {
                        Transform tip = mParticlePoints[1].transform;
                        Transform target = mParticlePoints[0].transform;
                        if (mSparks == null)
                        {
                            mSparks = Singleton<ParticleManager>.getInstance().create(ResourceList.getInstance().Particles.SparksSmall);
                            GameObject sparks = mSparks.getGameObject();
                            sparks.transform.SetParent(tip, false);
                            sparks.transform.position = tip.position;
                            sparks.transform.rotation = tip.rotation;
                            mTime = 0.0f;
                        }
                        Vector3 delta = tip.position - target.position;
                        if (delta.sqrMagnitude < target.localScale.x * target.localScale.x)
                        {
                            mSparks.setEmissionEnabled(true);
                            playSparksSound();
                        }
                        else
                        {
                            mSparks.setEmissionEnabled(false);
                            stopSparksSound();
                        }
                    }
                    else
                    {
                        if (mSparks != null)
                        {
                            Singleton<ParticleManager>.getInstance().stop(mSparks);
                            mSparks = null;
                        }
                        stopSparksSound();
                    }
                }
            }
        }

        /// <summary>
        /// Starts the spark loop only when the camera is in range of the sound and no spark loop is
        /// already playing for this component.
        /// </summary>
        private void playSparksSound()
        {
            SoundDefinition sound = SoundList.getInstance().Sparks;
            if (CameraManager.getInstance().isSoundInRange(sound, getPosition()) && mSparksSoundId == AudioSlot.InvalidId)
            {
                mSparksSoundId = AudioPlayer.getInstance().playLoop(sound, this);
            }
        }

        /// <summary>
        /// Resets the id so that playSparksSound can start the loop again.
        /// </summary>
        private void stopSparksSound()
        {
            if (mSparksSoundId != AudioSlot.InvalidId)
            {
                AudioPlayer.getInstance().stopSound(mSparksSoundId);
                mSparksSoundId = AudioSlot.InvalidId;
            }
        }

        /// <summary>
        /// Moves each RGB channel toward the target by 2 × timeStep in the direction of its sign,
        /// then snaps once all channels are within 4 × timeStep. Example: with a timeStep of 0.05
        /// each step is 0.1 and the snap window is 0.2. Mathf.Sign(0) is 1, so a channel already on
        /// target also moves, and the snap window covers that case. Alpha is left as it is.
        /// </summary>
        private void updateTargetColor(float timeStep)
        {
            if (mColor != mTargetColor)
            {
                Vector3 delta = new Vector3(Mathf.Sign(mTargetColor.r - mColor.r), Mathf.Sign(mTargetColor.g - mColor.g), Mathf.Sign(mTargetColor.b - mColor.b));
                float rate = timeStep * 2.0f;
                mColor.r += delta.x * rate;
                mColor.g += delta.y * rate;
                mColor.b += delta.z * rate;
                float validRange = rate * 2.0f;
                if (Mathf.Abs(mColor.r - mTargetColor.r) <= validRange &&
                    Mathf.Abs(mColor.g - mTargetColor.g) <= validRange &&
                    Mathf.Abs(mColor.b - mTargetColor.b) <= validRange)
                {
                    mColor = mTargetColor;
                }
                // The layer mask limits recolouring to component-layer objects.
                mModel.setColorRecursive(mColor, Constants.LayerMaskComponents);
            }
        }

        /// <summary>
        /// Only for types that operate a module remotely. While in use it claims one unoperated
        /// module of that type and marks itself as its operator. When use stops it releases the
        /// module. It claims no new module while it already holds one.
        /// </summary>
        private void updateRemoteOperation()
        {
            ModuleType operatedModule = mComponentType.getOperatedModuleType();
            if (operatedModule != null)
            {
                if (anyInteractions())
                {
                    if (mRemoteModule == null)
                    {
                        mRemoteModule = Module.findUnoperated(operatedModule);
                        if (mRemoteModule != null)
                        {
                            mRemoteModule.setOperatorComponent(this);
                        }
                    }
                }
                else if (mRemoteModule != null)
                {
                    mRemoteModule.setOperatorComponent(null);
                    mRemoteModule = null;
                }
            }
        }

        /// <summary>
        /// While operational and in use, it claims unsurveyed constructions until the type's count
        /// is reached or none remain. Otherwise it releases every construction it watches and
        /// clears the list, so the next use claims them again.
        /// </summary>
        private void updateSurveyance()
        {
            int survailanceCount = mComponentType.getSurveyedConstructionCount();
            if (survailanceCount > 0 && isOperational() && anyInteractions())
            {
                if (mSurveyedConstructions == null)
                {
                    mSurveyedConstructions = new List<Construction>();
                }
                while (mSurveyedConstructions.Count < survailanceCount)
                {
                    Construction unsurveyedConstruction = Construction.findUnsurveyed();
                    if (unsurveyedConstruction != null)
                    {
                        mSurveyedConstructions.Add(unsurveyedConstruction);
                        unsurveyedConstruction.setSurveyorComponent(this);
                    }
                    else
                    {
                        break;
                    }
                }
            }
            else if (mSurveyedConstructions != null)
            {
                int count = mSurveyedConstructions.Count;
                for (int i = 0; i < count; ++i)
                {
                    mSurveyedConstructions[i].setSurveyorComponent(null);
                }
                mSurveyedConstructions.Clear();
            }
        }

        /// <summary>
        /// Removes one entry without calling setSurveyorComponent, so the construction's own link
        /// is left to the caller.
        /// </summary>
        public void removeSurveyedModule(Construction construction)
        {
            mSurveyedConstructions.Remove(construction);
        }

        /// <summary>
        /// Forgets the module without calling setOperatorComponent on it, unlike the release in
        /// updateRemoteOperation.
        /// </summary>
        public void clearRemoteModule()
        {
            mRemoteModule = null;
        }

        /// <summary>
        /// Each call adds a new owned-by description item but keeps only the most recent one in
        /// mOwnedByDescriptionItem.
        /// </summary>
        public void addOwner(Human human)
        {
            if (mOwners == null)
            {
                mOwners = new List<Human>();
            }
            mOwners.Add(human);
            mOwnedByDescriptionItem = new DescriptionItem(StringList.get("owned_by") + " " + human.getName(), human.getIcon(), string.Empty, null);
            mDescriptionItems.add(mOwnedByDescriptionItem);
        }

        /// <summary>
        /// Removes the human and only the most recently added owned-by item.
        /// </summary>
        public void removeOwner(Human human)
        {
            mOwners.Remove(human);
            mDescriptionItems.remove(mOwnedByDescriptionItem);
        }

        /// <summary>
        /// Check if this component can produce a resource.
        /// </summary>
        public bool canProduce()
        {
            // Types without consumption can always produce. For alternative consumption the listed
            // types together must reach the hold count, capped at max(current count, 1). Example:
            // a hold count of 3 with 2 matching resources held lowers the target to 2 and returns
            // true, while an empty container needs 1 and returns false. Otherwise every listed
            // type must be present.
            List<ResourceType> resourceConsumption = mComponentType.getResourceConsumption();
            if (resourceConsumption != null)
            {
                if (mComponentType.hasFlag(ComponentType.FlagAlternativeConsumption))
                {
                    int holdCount = mComponentType.getHoldResourceCount();
                    if (holdCount > mResourceContainer.getResourceCount())
                    {
                        holdCount = Mathf.Max(mResourceContainer.getResourceCount(), 1);
                    }
                    int count = 0;
                    for (int i = 0; i < resourceConsumption.Count; ++i)
                    {
                        ResourceType resourceType = resourceConsumption[i];
                        count += mResourceContainer.getCountOf(resourceType);
                        if (count >= holdCount)
                        {
                            return true;
                        }
                    }
                    return false;
                }
                else
                {
                    for (int i = 0; i < resourceConsumption.Count; ++i)
                    {
                        if (!mResourceContainer.contains(resourceConsumption[i]))
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// Type-specific usage animations take precedence over the base ones.
        /// </summary>
        public override List<CharacterAnimation> getUsageAnimations()
        {
            List<CharacterAnimation> animations = mComponentType.getUsageAnimations();
            if (animations != null)
            {
                return animations;
            }
            return base.getUsageAnimations();
        }

        /// <summary>
        /// Only the first production entry is compared, so secondary outputs never match.
        /// </summary>
        public bool canProduceResource(ResourceType resourceType)
        {
            List<ProductionItem> production = mComponentType.getProduction();
            if (production != null && production[0].getResourceType() == resourceType)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Production advances only while the parent is enabled, condition is not extremely low,
        /// and the component is an operational producer with its inputs loaded. Operator types also
        /// need an interaction. The rate scales with the first interacting character's work speed
        /// and halves on low condition. Example: a 60 s period, speed 1.5 and low condition give a
        /// factor of 0.75 and completion after 80 s.
        /// </summary>
        private void updateProduction(float timeStep)
        {
            if (mParentConstruction.isEnabled() && mConditionIndicator.isExtremelyLow() == false && mComponentType.isProducer() && isOperational() && canProduce())
            {
                // Regular production based on interactions
                if (!mComponentType.hasFlag(ComponentType.FlagRequiresOperator) || anyInteractions())
                {
                    float productionFactor = 1.0f;
                    if (anyInteractions())
                    {
                        Interaction interaction = mInteractions[0];
                        productionFactor *= interaction.getCharacter().getWorkSpeed();
                    }
                    if (mConditionIndicator.isLow())
                    {
                        productionFactor *= 0.5f;
                    }
                    float productionPeriod = mComponentType.getResourceProductionPeriod();
                    // completeProduction runs only when increase returns true, and it resets
                    // progress to 0.
                    if (mProductionProgress.increase((productionFactor * timeStep) / productionPeriod))
                    {
                        completeProduction();
                    }
                }
            }
        }

        /// <summary>
        /// Starts at the index from getHighestCountResourceIndex and wraps around. Example: with 3
        /// types and a start of 2 the order is 2, 0, 1. Alternative consumption destroys the first
        /// present resource and stops. Otherwise one resource of each present type is destroyed.
        /// </summary>
        private void consumeResources(List<ResourceType> resourceConsumption)
        {
            if (resourceConsumption != null)
            {
                int startIndex = Resource.getHighestCountResourceIndex(resourceConsumption);
                for (int i = 0; i < resourceConsumption.Count; ++i)
                {
                    // The modulo keeps the rotated index within the list whatever the start index.
                    int j = (i + startIndex) % resourceConsumption.Count;
                    ResourceType resourceType = resourceConsumption[j];
                    if (mResourceContainer.contains(resourceType))
                    {
                        Resource resource = mResourceContainer.remove(resourceType);
                        if (resource != null)
                        {
                            resource.destroy();
                        }
                        if (mComponentType.hasFlag(ComponentType.FlagAlternativeConsumption))
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes and destroys one resource for each ingredient entry. A listed subtype that is
        /// not found is skipped.
        /// </summary>
        private void consumeResources(Recipe recipee)
        {
            ResourceSubtype[] ingredients = recipee.getIngredients();
            for (int i = 0; i < ingredients.Length; ++i)
            {
                Resource resource = mResourceContainer.remove(ingredients[i]);
                if (resource != null)
                {
                    resource.destroy();
                }
            }
        }

        /// <summary>
        /// Output goes into the container when one exists, unless the type is flagged to put
        /// production on the floor.
        /// </summary>
        private bool shouldEmbedProduction()
        {
            return mResourceContainer != null && !hasFlag(ComponentType.FlagProducedOnFloor);
        }

        /// <summary>
        /// With a recipe, its ingredients are consumed, or the consumption list is used when the
        /// first ingredient is ResourceSubtype.None, and max(ingredient count, 1) meals of the
        /// first production type are made. Without a recipe, the list is consumed and either the
        /// selected item or every production item is made. Progress then resets to 0.
        /// </summary>
        private void completeProduction()
        {
            List<ProductionItem> production = mComponentType.getProduction();
            List<ResourceType> resourceConsumption = mComponentType.getResourceConsumption();
            Recipe recipee = findRecipee();
            if (recipee != null)
            {
                if (recipee.getIngredients()[0] != ResourceSubtype.None)
                {
                    consumeResources(recipee);
                }
                else
                {
                    consumeResources(resourceConsumption);
                }
                for (int i = 0; i < Mathf.Max(recipee.getIngredients().Length, 1); ++i)
                {
                    produceResource(production[0].getResourceType(), recipee.getMeal(), shouldEmbedProduction());
                }
            }
            else
            {
                if (resourceConsumption != null)
                {
                    consumeResources(resourceConsumption);
                }
                if (hasFlag(ComponentType.FlagAlternativeProduction))
                {
                    produceItem(production[mProducedItemIndex]);
                }
                else
                {
                    for (int i = 0; i < production.Count; ++i)
                    {
                        produceItem(production[i]);
                    }
                }
            }
            mProductionProgress.setValue(0.0f);
        }

        /// <summary>
        /// A production item carries either a resource type or a bot type. Bots spawn indoors,
        /// ahead of the component at its radius plus 1.
        /// </summary>
        private void produceItem(ProductionItem item)
        {
            if (item.getResourceType() != null)
            {
                produceResource(item.getResourceType(), item.getSubtype(), shouldEmbedProduction());
            }
            else
            {
                // Bots spawn at a fixed offset along the component's forward direction.
                Character.create(item.getBotType(), getPosition() + (getTransform().forward * (getRadius() + 1.0f)), Location.Interior);
            }
        }

        /// <summary>
        /// Returns the first recipe, in list order, whose ingredients are all present. A recipe
        /// with no ingredients qualifies at once. Without a container every recipe that has
        /// ingredients fails.
        /// </summary>
        private Recipe findRecipee()
        {
            List<Recipe> recipies = mComponentType.getRecipes();
            if (recipies != null)
            {
                int count = recipies.Count;
                for (int i = 0; i < count; ++i)
                {
                    Recipe recipe = recipies[i];
                    ResourceSubtype[] ingredients = recipe.getIngredients();
                    bool hasAllIngredients = true;
                    for (int j = 0; j < ingredients.Length; ++j)
                    {
                        if (mResourceContainer == null || !mResourceContainer.contains(ingredients[j]))
                        {
                            hasAllIngredients = false;
                            break;
                        }
                    }
                    if (hasAllIngredients)
                    {
                        return recipe;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Only for maintenance types. While unused, it passes timeStep divided by the decay time
        /// to updateIndicator, for example 1/600 per second for a 600 s decay time. While in use it
        /// only refreshes the condition sign.
        /// </summary>
        private void updateCondition(float timeStep)
        {
            if (mComponentType.requiresMaintenance())
            {
                if (!anyInteractions())
                {
                    updateIndicator(mConditionIndicator, timeStep / mComponentType.getConditionDecayTime(), SignType.Condition);
                }
                else
                {
                    updateSign(mConditionIndicator, SignType.Condition);
                }
            }
        }

        /// <summary>
        /// When both the component and its parent are enabled, it clears the disabled sign, shows a
        /// critical water sign for water consumers without water, and shows a low-severity
        /// high-priority sign. Otherwise the disabled sign is the only one shown. In every case it
        /// restarts the fade toward the operational or power-off colour.
        /// </summary>
        public void updateWarnings()
        {
            if (mEnabled && mParentConstruction.isEnabled())
            {
                setSignDisabled(SignType.Disabled);
                if (mComponentType.getWaterGeneration() < 0.0f)
                {
                    if (mParentConstruction.hasWater())
                    {
                        setSignDisabled(SignType.Water);
                    }
                    else
                    {
                        setSignEnabled(SignType.Water, Sign.Severity.Critical, null);
                    }
                }
                if (isHighPriority())
                {
                    setSignEnabled(SignType.HighPriority, Sign.Severity.Low, null);
                }
                else
                {
                    setSignDisabled(SignType.HighPriority);
                }
            }
            else
            {
                setSingleSignEnabled(SignType.Disabled, Sign.Severity.Critical, null);
            }

            setColor(calculateColor());
        }

        /// <summary>
        /// Consumption figures read 0 while the component or its parent is disabled, and show the
        /// negated generation otherwise.
        /// </summary>
        private void updateDescriptionItems()
        {
            if (mPowerGenerationItem != null)
            {
                mPowerGenerationItem.setText(Util.gridResourceToString(mEnabled && mParentConstruction.isEnabled() ? -mComponentType.getPowerGeneration() : 0));
            }
            if (mWaterGenerationItem != null)
            {
                mWaterGenerationItem.setText(Util.gridResourceToString(mEnabled && mParentConstruction.isEnabled() ? -mComponentType.getWaterGeneration() : 0));
            }
        }

        /// <summary>
        /// Removes the resource from the container before destroying it, so the container never
        /// holds a destroyed resource.
        /// </summary>
        private void consumeResource(Resource resource)
        {
            mResourceContainer.remove(resource);
            resource.destroy();
        }

        public ComponentType getComponentType()
        {
            return mComponentType;
        }

        /// <summary>
        /// The order matters: particles and embedded resources are destroyed, the dictionary entry
        /// is removed while mObject, its key, is still set, the parent is notified, and then
        /// references are cleared. Setting mObject to null is what makes isDestroyed true. The
        /// remote module, the surveyed constructions and the owners are then unlinked.
        /// </summary>
        public override void destroy()
        {
            base.destroy();
            if (mSparks != null)
            {
                Singleton<ParticleManager>.getInstance().destroy(mSparks);
                mSparks = null;
            }
            if (mResourceContainer != null)
            {
                mResourceContainer.destroyResources();
            }
            UnityEngine.Object.Destroy(mObject);
            mComponentDictionary.Remove(mObject);
            mComponents.Remove(this);
            mParentConstruction.removeComponent(this);
            mObject = null;
            mModel = null;
            mTransitionPoints = null;
            mAnchorPoints = null;
            if (mRemoteModule != null)
            {
                mRemoteModule.setOperatorComponent(null);
            }
            if (mSurveyedConstructions != null)
            {
                int count = mSurveyedConstructions.Count;
                for (int i = 0; i < count; ++i)
                {
                    mSurveyedConstructions[i].setSurveyorComponent(null);
                }
            }
            if (mOwners != null)
            {
                foreach (Human human in mOwners)
                {
                    human.removeOwned(this);
                }
            }
        }

        /// <summary>
        /// Moves the root object, and with it the model and anchors, in world space.
        /// </summary>
        public void setPosition(Vector3 position)
        {
            mObject.transform.position = position;
        }

        /// <summary>
        /// Rotation is local to the parent construction, matching what serialize saves.
        /// </summary>
        public void setRotation(Quaternion rotation)
        {
            mObject.transform.localRotation = rotation;
        }

        /// <summary>
        /// Sets a yaw-only local rotation from degrees.
        /// </summary>
        public void setRotation(float rotationDegrees)
        {
            mObject.transform.localRotation = Quaternion.Euler(0.0f, rotationDegrees, 0.0f);
        }

        /// <summary>
        /// Assumes a container exists.
        /// </summary>
        public void embedResource(Resource resource)
        {
            mResourceContainer.add(resource);
        }

        public bool isSpaceAvailable()
        {
            return mResourceContainer != null && mResourceContainer.isSpaceAvailable();
        }

        /// <summary>
        /// Returns 1, reported as full, when there is no container, which puts such components last
        /// in findTransformer.
        /// </summary>
        public float getStorageRatio()
        {
            if (mResourceContainer != null)
            {
                return mResourceContainer.getStoragetRatio();
            }
            return 1.0f;
        }

        /// <summary>
        /// Adds one unit of each embedded resource's type to the base recycle amounts.
        /// </summary>
        public override ResourceAmounts calculateRecycleAmounts()
        {
            ResourceAmounts amounts = base.calculateRecycleAmounts();
            if (mResourceContainer != null)
            {
                for (int i = 0; i < mResourceContainer.getResourceCount(); ++i)
                {
                    amounts.add(mResourceContainer.getResources()[i].getResourceType(), 1);
                }
            }
            return amounts;
        }

        /// <summary>
        /// Drops each recycled unit in a 2×2 pattern around the component. Indices 0 to 3 get
        /// offsets (-0.5, -0.5), (0.5, -0.5), (-0.5, 0.5) and (0.5, 0.5) in x and z, and index 4
        /// repeats the first spot.
        /// </summary>
        public override void recycle()
        {
            ResourceAmounts amounts = calculateRecycleAmounts();
            if (amounts != null)
            {
                int resourceIndex = 0;
                foreach (ResourceAmount amount in amounts)
                {
                    for (int i = 0; i < amount.getAmount(); ++i)
                    {
                        Vector3 offset = new Vector3(resourceIndex % 2 - 0.5f, 0.0f, resourceIndex / 2 % 2 - 0.5f);
                        Resource resource = Resource.create(amount.getResourceType(), getPosition() + offset, Location.Interior);
                        resource.setRotation(getTransform().rotation);
                        resource.drop(Resource.State.Idle);
                        ++resourceIndex;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only for healing types, with done set once the character's health is maxed
        /// out. For other types it returns false and done stays false.
        /// </summary>
        private bool updateHeal(Character character, float timeStep, out bool done)
        {
            done = false;
            if (hasFlag(ComponentType.FlagHeal))
            {
                done = character.isStatusMaxedOut(CharacterIndicator.Health);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the indicator's increase result.
        /// </summary>
        public override bool repair(float amount)
        {
            return mConditionIndicator.increase(amount);
        }

        /// <summary>
        /// Refreshes signs, colour and consumption text at once instead of waiting for the next
        /// tick.
        /// </summary>
        public override void setEnabled(bool enabled)
        {
            base.setEnabled(enabled);
            updateWarnings();
            updateDescriptionItems();
        }

        public override bool canBeDisabled()
        {
            return mComponentType.hasFlag(ComponentType.FlagCanBeDisabled);
        }

        /// <summary>
        /// An invalid condition, as on non-maintenance types, never counts as damaged. Any level
        /// below optimal does, as long as the operator specialization matches.
        /// </summary>
        public override bool isDamaged(Specialization specialization)
        {
            return mConditionIndicator.isValidValue() &&
                   mConditionIndicator.isValidValue() &&
                   mConditionIndicator.getLevel() != IndicatorLevel.Optimal &&
                   mComponentType.getOperatorSpecialization() == specialization;
        }

        /// <summary>
        /// Embedded output is created at the component and added to the container. Otherwise it
        /// picks the construction's resource offsets (x along right, y along forward) that lie
        /// within 0.75 of the construction radius from the component, or one spot 2.25 ahead if
        /// none do, and cycles through them. Output is created only when a floor is found less than
        /// 2 units above the component.
        /// </summary>
        private void produceResource(ResourceType resourceType, ResourceSubtype subtype, bool embedded)
        {
            if (embedded)
            {
                Resource resource = Resource.create(resourceType, subtype, getPosition(), Location.Interior);
                embedResource(resource);
            }
            else
            {
                List<Vector2> resourcePositions = mParentConstruction.getResourcePositions();
                if (resourcePositions != null)
                {
                    List<Vector3> validPositions = new List<Vector3>();
                    Vector3 componentPosition = getPosition();
                    Transform constructionTransform = mParentConstruction.getTransform();
                    float maxDistance = mParentConstruction.getRadius() * 0.75f;
                    foreach (Vector2 resourcePosition in resourcePositions)
                    {
                        Vector3 worldPosition = constructionTransform.position + constructionTransform.right * resourcePosition.x + constructionTransform.forward * resourcePosition.y;
                        float distance = (componentPosition - worldPosition).magnitude;
                        if (distance < maxDistance)
                        {
                            validPositions.Add(worldPosition);
                        }
                    }
                    if (validPositions.Count == 0)
                    {
                        validPositions.Add(getPosition() + (getTransform().forward * 2.25f));
                    }
                    // The cursor advances before use, so with 3 valid spots and a cursor of 0 the
                    // first drop goes to spot 1.
                    mNextProductionPosition = (mNextProductionPosition + 1) % validPositions.Count;
                    Vector3 productionPosition = validPositions[mNextProductionPosition];
                    Vector3 floorPosition;
                    if (PhysicsUtil.findFloor(productionPosition, out floorPosition, 5120))
                    {
                        float height = floorPosition.y - getPosition().y;
                        if (height < 2)
                        {
                            Resource resource = Resource.create(resourceType, subtype, productionPosition, Location.Interior);
                            resource.setRotation(mObject.transform.rotation);
                            resource.drop(Resource.State.Idle);
                        }
                    }
                }
                else
                {
                    // Constructions without resource positions always drop output 2.25 units ahead
                    // of the component.
                    Resource resource = Resource.create(resourceType, subtype, getPosition() + (getTransform().forward * 2.25f), Location.Interior);
                    resource.setRotation(getTransform().rotation);
                    resource.drop(Resource.State.Idle);
                }
            }
        }

        public override Location getBuildLocation()
        {
            return Location.Interior;
        }

        public override ResourceAmounts calculateCost()
        {
            // Returns a clone so that callers can change the amounts without altering the type's
            // cost table.
            return mComponentType.getConstructionCosts().clone();
        }

        public override int getMaxUsers()
        {
            return mComponentType.getMaxUsers();
        }

        /// <summary>
        /// Returns the current anchor index and moves the stored one to the next anchor, wrapping
        /// around. Example: with 3 anchors the returned indices run 0, 1, 2, 0. Without anchors the
        /// index stays the same.
        /// </summary>
        public int nextInteractionPointIndex()
        {
            int index = mInteractionPointIndex;
            if (mAnchorPoints != null && mAnchorPoints.Count > 0)
            {
                mInteractionPointIndex = (mInteractionPointIndex + 1) % mAnchorPoints.Count;
            }
            return index;
        }

        /// <summary>
        /// Makes the anchor after the one just used the next candidate, wrapping at the anchor
        /// count.
        /// </summary>
        public void setUsedInteractionPointIndex(int currentIndex)
        {
            if (mAnchorPoints.Count > 0)
                mInteractionPointIndex = (currentIndex + 1) % mAnchorPoints.Count;
        }

        /// <summary>
        /// An index of -1 means the current interaction point. Any index is wrapped by the anchor
        /// count, and null is returned if the component is destroyed or has no anchors.
        /// </summary>
        public Transform getAnchorPoint(int index = -1)
        {
            if (mObject != null)
            {
                if (index == -1)
                {
                    index = mInteractionPointIndex;
                }
                if (mAnchorPoints != null && mAnchorPoints.Count > 0)
                {
                    return mAnchorPoints[index % mAnchorPoints.Count].transform;
                }
            }
            return null;
        }

        /// <summary>
        /// Prefers the transition point at the current index and falls back to the anchor point.
        /// </summary>
        public Transform getTargetPoint()
        {
            if (mObject != null)
            {
                Transform transitionPoint = getTransitionPoint(mInteractionPointIndex);
                if (transitionPoint == null)
                {
                    transitionPoint = getAnchorPoint(mInteractionPointIndex);
                }
                return transitionPoint;
            }
            return null;
        }

        /// <summary>
        /// The index is not wrapped, so callers must pass a valid one.
        /// </summary>
        public Transform getResourcePoint(int index = 0)
        {
            if (mObject != null && mResourcePoints != null && mResourcePoints.Count > 0)
            {
                return mResourcePoints[index].transform;
            }
            return null;
        }

        /// <summary>
        /// Unlike getAnchorPoint the index is not wrapped, so it must be valid for the transition
        /// list.
        /// </summary>
        public Transform getTransitionPoint(int index = -1)
        {
            if (mObject != null)
            {
                if (index == -1)
                {
                    index = mInteractionPointIndex;
                }
                if (mTransitionPoints != null && mTransitionPoints.Count > 0)
                {
                    return mTransitionPoints[index].transform;
                }
            }
            return null;
        }

        /// <summary>
        /// Get the transition animation for character entering a construction component.
        /// </summary>
        /// <param name="index">Index value indicating specific transition animation.</param>
        public CharacterAnimation getAnimationInTransition(int index)
        {
            CharacterAnimation[] animations = mComponentType.getTransitionInAnimations();
            if (animations != null)
            {
                return animations[index];
            }
            return null;
        }

        /// <summary>
        /// Returns null once the model is gone, unlike the in-transition lookup.
        /// </summary>
        public CharacterAnimation getAnimationOutTransition(int index)
        {
            if (mModel != null)
            {
                CharacterAnimation[] animations = mComponentType.getTransitionOutAnimations();
                if (animations != null)
                {
                    return animations[index];
                }
            }
            return null;
        }

        public override string ToString()
        {
            return getName();
        }

        /// <summary>
        /// Flags belong to the type, so every component of a type shares them.
        /// </summary>
        public bool hasFlag(int flag)
        {
            return mComponentType.hasFlag(flag);
        }

        /// <summary>
        /// Water consumers are never operational without water in the parent. Otherwise the
        /// component needs to exist, be built and enabled, and have an operational parent.
        /// </summary>
        public bool isOperational()
        {
            if (mComponentType.getWaterGeneration() < 0.0f && !mParentConstruction.hasWater())
            {
                return false;
            }
            return !isDestroyed() && isBuilt() && mEnabled && mParentConstruction.isOperational();
        }

        /// <summary>
        /// Types that need no power only require an enabled parent, not an operational one.
        /// </summary>
        private bool canBeUsed()
        {
            if (hasFlag(ComponentType.FlagNoPowerNeeded))
            {
                return !isDestroyed() && isBuilt() && mEnabled && mParentConstruction.isEnabled();
            }
            return isOperational();
        }

        /// <summary>
        /// mObject is cleared only in destroy.
        /// </summary>
        public override bool isDestroyed()
        {
            return mObject == null;
        }

        /// <summary>
        /// Changing the item always restarts progress at 0. For alternative production it also
        /// switches the progress icon to the chosen item.
        /// </summary>
        public void setProducedItemIndex(int index)
        {
            mProducedItemIndex = index;
            mProductionProgress.setValue(0.0f);
            if (hasFlag(ComponentType.FlagAlternativeProduction))
            {
                if (mProductionProgress != null)
                {
                    mProductionProgress.setIcon(mComponentType.getProduction()[mProducedItemIndex].getIcon());
                }
            }
        }

        public int getProducedItemIndex()
        {
            return mProducedItemIndex;
        }

        /// <summary>
        /// A built private component without owners asks Human.findOwnerForComponent each tick. An
        /// empty list is created first, and the search repeats until an owner is found and added.
        /// </summary>
        private void updateOwners()
        {
            if (isBuilt() && hasFlag(ComponentType.FlagPrivate))
            {
                if (mOwners == null || mOwners.Count == 0)
                {
                    mOwners = new List<Human>();
                    Human owner = Human.findOwnerForComponent(this);
                    if (owner != null)
                    {
                        owner.addOwned(this);
                    }
                }
            }
        }

        /// <summary>
        /// Tree types invert and halve their oxygen at night using integer division. Example: 5 by
        /// day becomes -2 at night, since -5 / 2 truncates to -2.
        /// </summary>
        public int getOxygenGeneration()
        {
            int oxygenGeneration = mComponentType.getOxygenGeneration();
            if (mComponentType.hasFlag(ComponentType.FlagTree) && !Singleton<EnvironmentManager>.getInstance().isDay())
            {
                // Negated and halved at night
                oxygenGeneration = (-oxygenGeneration) / 2;
            }
            return oxygenGeneration;
        }

        public override int getId()
        {
            return mId;
        }

        /// <summary>
        /// Tests the ray against the first mesh's bounds in that mesh's local space. When its y
        /// scale is below 0.5 the scale is set to one only while the ray is converted, then
        /// restored. The distance returned is in local units.
        /// </summary>
        public bool selectionCast(Ray ray, out float distance)
        {
            if (mMeshFilters != null && mMeshFilters.Length > 0)
            {
                Transform transform = mMeshFilters[0].gameObject.transform;
                Vector3 localScale = transform.localScale;
                if (transform.localScale.y < 0.5f)
                {
                    transform.localScale = Vector3.one;
                }
                Ray localRay = new Ray(transform.InverseTransformPoint(ray.origin), transform.InverseTransformDirection(ray.direction));
                transform.localScale = localScale;
                if (mMeshFilters[0].sharedMesh != null)
                {
                    return mMeshFilters[0].sharedMesh.bounds.IntersectRay(localRay, out distance);
                }
            }
            distance = 0.0f;
            return false;
        }

        /// <summary>
        /// Treats both components as circles and reports overlap when the centres are closer than
        /// the sum of the radii.
        /// </summary>
        public bool intersects(ConstructionComponent component)
        {
            return (getPosition() - component.getPosition()).magnitude < getRadius() + component.getRadius();
        }

        public override float getRepairTime()
        {
            return mComponentType.getRepairTime();
        }

        /// <summary>
        /// Places signs half a unit above the component's computed height.
        /// </summary>
        public override float getSignYOffset()
        {
            return getHeight() + 0.5f;
        }

        public override float getSignSize()
        {
            return 1.0f;
        }

        /// <summary>
        /// While in use and within camera range, it starts the loop only if no component of the
        /// same construction with the same sound is already playing it, so identical machines share
        /// one loop. When use stops the loop fades out.
        /// </summary>
        public void updateSound()
        {
            if (mSound != null)
            {
                if (anyInteractions())
                {
                    if (CameraManager.getInstance().isSoundInRange(mSound, getPosition()))
                    {
                        bool foundMySound = false;
                        for (int i = 0; i < mParentConstruction.getComponentCount(); ++i)
                        {
                            ConstructionComponent component = mParentConstruction.getComponent(i);
                            if (component.mSound == mSound && component.mSoundId != AudioSlot.InvalidId)
                            {
                                foundMySound = true;
                            }
                        }
                        if (!foundMySound && mSoundId == AudioSlot.InvalidId)
                        {
                            mSoundId = AudioPlayer.getInstance().playLoop(mSound, this);
                        }
                    }
                }
                else if (mSoundId != AudioSlot.InvalidId)
                {
                    AudioPlayer.getInstance().fadeSound(mSoundId);
                    mSoundId = AudioSlot.InvalidId;
                }
            }
        }

        /// <summary>
        /// Waits for materials only while the parent construction has power.
        /// </summary>
        public override bool isAwaitingMaterials()
        {
            return base.isAwaitingMaterials() && getParentConstruction().isPowered();
        }
    }
}
