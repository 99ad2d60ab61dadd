/*
 * Provides the shared base for placed structures, such as modules and connections. A static
 * registry holds every live construction: the constructor adds to it and destroy removes from it.
 * updateAll runs update on every construction each frame, and runs tick only on those whose masked
 * id matches the frame index. Each construction keeps its own oxygen level, which flows between
 * linked neighbours, along with warning signs, description items, an eased model colour and a
 * fading dome top. Grids are discarded together by resetGrid and rebuilt lazily from update.
 * Loading runs in three loader stages: modules first, then connections resolved by id, then grid
 * and colour setup.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	public abstract class Construction : Buildable
	{
		/// <summary>
		/// Compared with mTimeBuilt, so the no-oxygen message and shouldDisplayWarningMessages stay
		/// quiet until a construction has been built for more than 60 units of accumulated tick
		/// time.
		/// </summary>
		public const float MessageTimeThreshold = 60.0f;

		// Root object of the construction.
		protected GameObject mObject;
		// Model is a child of mObject. Used for selection, mostly.
		protected GameObject mModel;
		/// <summary>
		/// When set, its emission colour is blacked out in onPlaced and restored from
		/// mOriginalEmissionColor in onBuilt.
		/// </summary>
		protected GameObject mObjectFloor;
		protected GameObject mObjectBase;
		/// <summary>
		/// Toggled by updateTopRender during a top fade, with different thresholds for fading in
		/// and fading out.
		/// </summary>
		protected GameObject mObjectOpaque;
		/// <summary>
		/// Dome shell. It is faded by build progress and top alpha, tinted by setAllTints, hidden
		/// on extreme damage or meteor impact, and shown again by repair.
		/// </summary>
		protected GameObject mObjectTranslucent;
		protected GameObject mObjectMobile;
		protected GameObject mObjectSignAnchor;
		/// <summary>
		/// Filled by startBuilding, walked by updateBuild through mCurrentBuildTask, and set to
		/// null by onBuilt.
		/// </summary>
		protected List<BuildTask> mBuildTasks;
		protected int mCurrentBuildTask;
		// whether power is on.
		protected bool mPower = false;
		// Lots of modules require water to work. False by default.
		protected bool mHasWater = false;
		/// <summary>
		/// Only interior constructions can be locked. While locked, a construction neither pulls
		/// oxygen from its links nor gives oxygen to them. tick clears the lock once condition
		/// rises above Critical.
		/// </summary>
		protected bool mLocked = false;
		protected bool mHighPriority = false;
		/// <summary>
		/// Null means no grid is assigned. update calls calculateGrid whenever a built construction
		/// still has a null grid, and resetGrid nulls this for every construction.
		/// </summary>
		protected Grid mGrid;
		/// <summary>
		/// Neighbouring constructions. Oxygen spreads along these links, and isOperational,
		/// isActionMenuEnabled and the repair searches require at least one built link.
		/// </summary>
		protected List<Construction> mLinks;
		protected int mId;
		/// <summary>
		/// Current top visibility, from 0 to 1. updateTopRender moves it toward mTargetTopAlpha at
		/// 2 per time unit, and the exact values 0 and 1 mark a finished fade.
		/// </summary>
		protected float mTopAlpha;
		protected float mTargetTopAlpha;
		/// <summary>
		/// Accumulated tick time since completion. It is saved and loaded, and is compared with
		/// MessageTimeThreshold.
		/// </summary>
		protected double mTimeBuilt;
		/// <summary>
		/// mColor is the colour currently shown. mTargetColor is where updateTargetColor eases it
		/// to, unless setColor is called with immediate.
		/// </summary>
		protected Color mColor;
		protected Color mTargetColor;
		protected List<ConstructionComponent> mComponents;
		protected Indicator mConditionIndicator;
		protected Indicator mOxygenIndicator;
		/// <summary>
		/// Only created by initPowerDescription or initWaterDescription for producers or storage.
		/// Otherwise it stays null, and updateGridIndicators skips it.
		/// </summary>
		protected Indicator mPowerGridIndicator;
		protected Indicator mWaterGridIndicator;
		protected DescriptionItem mPowerDescriptionItem;
		protected DescriptionItem mWaterDescriptionItem;
		protected DescriptionItem mOxygenDescriptionItem;
		/// <summary>
		/// Created lazily by updateLight for powered dome modules, and destroyed once its intensity
		/// fades out.
		/// </summary>
		protected Light mLightComponent;
		/// <summary>
		/// Set in onBuilt from the day/night state and by setAllLightsEnabled. It is one of the
		/// four conditions in isEmittingLight.
		/// </summary>
		protected bool mLightEnabled;
		/// <summary>
		/// Kept so that onTimeScaleChanged can rescale the speed of the animation that is playing.
		/// </summary>
		protected AnimationState mCurrentAnimationState;
		/// <summary>
		/// While null on a remotely operated construction, isUnoperated is true, which blocks
		/// isOperational and raises the Unoperated sign.
		/// </summary>
		protected ConstructionComponent mOperatorComponent;
		/// <summary>
		/// Assigned only through setSurveyorComponent, which keeps the Surveyed description item in
		/// step with it.
		/// </summary>
		protected ConstructionComponent mSurveyorComponent;
		protected Color mOriginalEmissionColor;

		/// <summary>
		/// Keyed by root object only, so find(GameObject) returns null for child objects such as
		/// the model.
		/// </summary>
		protected static Dictionary<GameObject, Construction> mConstructionDictionary = new Dictionary<GameObject, Construction>();
		/// <summary>
		/// Registration order here is the order used by updateAll, serializeAll and every static
		/// search.
		/// </summary>
		protected static List<Construction> mConstructions = new List<Construction>();
		protected static Dictionary<ModuleType, int> mModuleTypes = new Dictionary<ModuleType, int>();

		/// <summary>
		/// Holds the save's construction node between loader stages. endDeserializing releases it.
		/// </summary>
		private static XmlNode mXmlNode = null;
		/// <summary>
		/// Scales how much oxygen one neighbour hands over per time unit in updateOxygen.
		/// </summary>
		protected static float OxygenCirculationFactor = 25.0f;
		/// <summary>
		/// Converts generated or consumed oxygen into indicator change, before division by volume.
		/// </summary>
		protected static float OxygenChangeFactor = 0.5f;
		/// <summary>
		/// Invoked with no null check at the end of every onBuilt, so it must be set before any
		/// construction finishes building.
		/// </summary>
		private static GuiDefinitions.Callback mOnBuiltCallback;
		// Runs the deserialization stages.
		private static Loader mLoader;

		/// <summary>
		/// Subclasses supply positions for characters. getIdlePosition reports through its return
		/// value whether it found one.
		/// </summary>
		public abstract Vector3 getFloorPosition();

		public abstract Vector3 getRandomWalkablePosition();

		public abstract bool getIdlePosition(out Vector3 position);

		// Root object, links, components and indicators, registered so find() and updateAll() see it.
		protected Construction()
		{
			mObject = new GameObject();
			mLinks = new List<Construction>();
			mComponents = new List<ConstructionComponent>();
			// The condition indicator gets an extra argument of 1.0f that the oxygen indicator
			// does not.
			mConditionIndicator = new Indicator(StringList.get("condition"), ResourceList.StaticIcons.Condition, IndicatorType.Condition, 1.0f);
			mOxygenIndicator = new Indicator(StringList.get("oxygen"), ResourceList.StaticIcons.Oxygen, IndicatorType.Oxygen);
			// Registration happens here, before init assigns an id, so mId stays 0 until init
			// runs.
			mConstructionDictionary.Add(mObject, this);
			mConstructions.Add(this);
		}

		// Init on construction.
		protected virtual void init()
		{
			// The id is used for tick time slicing and for resolving links in saves. deserialize
			// replaces it with the saved id.
			mId = Singleton<IdGenerator>.getInstance().generate();
		}

		// Anything that happens after init, once we're done
		// with one invocation of the code.
		protected virtual void postInit()
		{
			// Restores the HighPriority description item for a construction that starts out
			// flagged, for instance after loading.
			if(mHighPriority)
			{
				mDescriptionItems.add(DescriptionItem.HighPriority);
			}
		}

		// Refresh the Shader.
		protected void updateTint()
		{
			// Requires mModel to be assigned.
			EnvironmentManager environmentManager = Singleton<EnvironmentManager>.getInstance();
			mModel.setColorPropertyRecursive(ShaderProperty.Tint, environmentManager.getDomeTint());
		}

		// Destroy this object, and any references it has with other stuff.
		public override void destroy()
		{
			// Unregistering first keeps updateAll, find and the resetGrid loop inside end from
			// reaching this construction once its objects are gone.
			mConstructionDictionary.Remove(mObject);
			mConstructions.Remove(this);
			end();
			// Reset to default exterior.
			Character.setExterior(this);
		}

		// Clear the children related to this construction, and call this object's superclass's destroy method.
		public virtual void end()
		{
			// destruct superclass
			base.destroy();
			// make copy of list, since removing links modifies it
			List<Construction> linksCopy = new List<Construction>(mLinks);
			// remove link to this object from each of child links
			foreach(Construction link in linksCopy)
			{
				// Only the neighbours' lists are edited here. This construction's own mLinks is
				// left as it was.
				link.removeLink(this);
			}
			// destroy everything object related to this construction
			Object.Destroy(mObject);
			// Clearing mObject is what makes isDestroyed return true afterwards.
			mObject = null;
			mGrid = null;
			// make copy of list, since destroying components modifies it
			List<ConstructionComponent> componentsCopy = new List<ConstructionComponent>(mComponents);

			for(int i = componentsCopy.Count, j = 0; j < i; ++j)
			{
				ConstructionComponent component = componentsCopy[j];
				component.destroy();
			}
			// Drops every grid in the game, so each remaining built construction recalculates its
			// grid on its next update.
			resetGrid();
		}

		public override void serialize(XmlNode parent, string name)
		{
			base.serialize(parent, name);
			// base.serialize is expected to append this construction's element, so the last child
			// is taken as the node to fill.
			XmlNode node = parent.LastChild;
			Serialization.serializeFloat(node, "condition", mConditionIndicator.getValue());
			Serialization.serializeFloat(node, "oxygen", mOxygenIndicator.getValue());
			Serialization.serializeInt(node, "id", mId);
			Serialization.serializeVector3(node, "position", mObject.transform.position);
			Serialization.serializeQuaternion(node, "orientation", mObject.transform.localRotation);
			Serialization.serializeBool(node, "enabled", mEnabled);
			Serialization.serializeDouble(node, "time-built", mTimeBuilt);
			Serialization.serializeBool(node, "locked", mLocked);
			Serialization.serializeBool(node, "high-priority", mHighPriority);
			// The components element is written only when there is at least one component.
			// deserialize treats a missing element as having none.
			if(mComponents != null && mComponents.Count > 0)
			{
				XmlNode componentsNode = Serialization.createNode(node, "components");
				for(int i = mComponents.Count, j = 0; j < i; ++j)
				{
					ConstructionComponent component = mComponents[j];
					component.serialize(componentsNode, "component");
				}
			}
		}

		public override void deserialize(XmlNode node)
		{
			base.deserialize(node);
			// Position and orientation are applied to the existing root object before the rest of
			// the state is read.
			setPosition(Serialization.deserializeVector3(node["position"]));
			mObject.transform.localRotation = Serialization.deserializeQuaternion(node["orientation"]);
			// The saved id is kept rather than a newly generated one, because Connection entries
			// refer to modules by these ids.
			mId = Serialization.deserializeId(node["id"]);
			mOxygenIndicator.setValue(Serialization.deserializeFloat(node["oxygen"]));
			mConditionIndicator.setValue(Serialization.deserializeFloat(node["condition"]));
			mEnabled = Serialization.deserializeBool(node["enabled"]);
			mLocked = Serialization.deserializeBool(node["locked"]);
			mHighPriority = Serialization.deserializeBool(node["high-priority"]);
			mTimeBuilt = Serialization.deserializeDouble(node["time-built"]);
			XmlNode componentsNode = node["components"];
			if(componentsNode != null)
			{
				foreach(XmlNode componentNode in componentsNode.ChildNodes)
				{
					// Each component is created with this construction as its owner and is
					// appended to the existing list.
					ConstructionComponent component = ConstructionComponent.create(this, componentNode);
					mComponents.Add(component);
				}
			}
		}

		public override void setEnabled(bool enabled)
		{
			base.setEnabled(enabled);
			if(mGrid != null)
			{
				// Rebalancing the grid lets the enabled state change this grid's totals before
				// warnings and descriptions are refreshed.
				mGrid.calculateBalance();
			}
			updateWarnings();
			updateGenerationDescriptions();
			for(int i = 0; i < mComponents.Count; ++i)
			{
				mComponents[i].updateWarnings();
			}
		}

		/// <summary>
		/// Refreshes the power, water and oxygen description items together, for changes that
		/// affect all three.
		/// </summary>
		private void updateGenerationDescriptions()
		{
			updatePowerDescription();
			updateWaterDescription();
			updateOxygenDescription();
		}

		public override GameObject getGameObject()
		{
			return mObject;
		}

		public override GameObject getSelectionModel()
		{
			return mModel;
		}

		public override int getId()
		{
			return mId;
		}

		public override string getName()
		{
			return "Construction";
		}

		public override Texture2D getIcon()
		{
			return null;
		}

		/// <summary>
		/// Runs every frame from updateAll, with the real frame time step. tick handles the slower,
		/// time-sliced work.
		/// </summary>
		public virtual void update(float timeStep, long frameIndex)
		{
			updateOxygen(timeStep);
			if(mGrid == null && isBuilt())
			{
				// calculateGrid is static and scans every construction, so the first built
				// construction without a grid triggers grids for all of them.
				calculateGrid();
			}
			// The count is cached, so a component added during this loop is first updated on the
			// next frame.
			for(int i = mComponents.Count, j = 0; j < i; ++j)
			{
				mComponents[j].update(timeStep);
			}
			updateLight(timeStep);
			updateTopRender(timeStep);
			updateTargetColor(timeStep);
		}

		/// <summary>
		/// Receives the time step already multiplied by the slicing factor in updateAll, so
		/// accumulated times stay roughly in real time.
		/// </summary>
		public override void tick(float timeStep)
		{
			base.tick(timeStep);
			if(isBuilt())
			{
				mTimeBuilt = mTimeBuilt + timeStep;
			}
			// Condition above Critical lifts the lock automatically, for example after repairs
			// following a meteor impact.
			if(mLocked && mConditionIndicator.getLevel() > IndicatorLevel.Critical)
			{
				// Unlocking when condition is okay.
				setLocked(false);
			}
			updateWarnings();
			updateDescriptionItems();
			// update construction components
			for(int i = mComponents.Count, j = 0; j < i; ++j)
			{
				ConstructionComponent component = mComponents[j];
				component.tick(timeStep);
			}
			// Runs after the components tick, so the indicators show this tick's grid totals.
			updateGridIndicators();
		}

		public Indicator getPowerGridIndicator()
		{
			return mPowerGridIndicator;
		}

		public Indicator getWaterGridIndicator()
		{
			return mWaterGridIndicator;
		}

		/// <summary>
		/// Base constructions report false. Subclasses may override this.
		/// </summary>
		public virtual bool isVital()
		{
			return false;
		}

		/// <summary>
		/// The value is the grid's consumption and the maximum is its generation. For example, a
		/// grid that consumes 30 and generates 50 shows 30 out of 50.
		/// </summary>
		private void updateGridIndicators()
		{
			if(mPowerGridIndicator != null && mGrid != null)
			{
				mPowerGridIndicator.setName(StringList.get("power_grid"));
				mPowerGridIndicator.setValue(mGrid.getConsumption(GridResource.Power));
				mPowerGridIndicator.setMax(mGrid.getGeneration(GridResource.Power));
			}
			if(mWaterGridIndicator != null && mGrid != null)
			{
				mWaterGridIndicator.setName(StringList.get("water_grid"));
				mWaterGridIndicator.setValue(mGrid.getConsumption(GridResource.Water));
				mWaterGridIndicator.setMax(mGrid.getGeneration(GridResource.Water));
			}
		}

		/// <summary>
		/// Only constructions with the remotely operated flag can be unoperated.
		/// </summary>
		public bool isUnoperated()
		{
			return hasFlag(ModuleType.FlagRemotelyOperated) && mOperatorComponent == null;
		}

		public bool isSurveyed()
		{
			return !(mSurveyorComponent == null);
		}

		/// <summary>
		/// Checks run in order: operator present, a growing module's interior link, then built,
		/// powered and enabled, then condition not extremely low. The first failure returns false.
		/// </summary>
		public bool isOperational()
		{
			if(isUnoperated())
			{
				return false;
			}
			// growing modules need a built, intact interior link
			if(hasFlag(ModuleType.FlagGrowing))
			{
				bool linkedToPatio = false;
				for(int i = 0; i < mLinks.Count; ++i)
				{
					Construction link = mLinks[i];
					if(link.getLocation() == Location.Interior 
					   && !link.isExtremelyDamaged()
					   && link.isBuilt())
					{
						linkedToPatio = true;
						break;
					}
				}
				if(!linkedToPatio)
				{
					return false;
				}
			}
			// are off?
			if(!(isBuilt() && mPower && mEnabled))
			{
				return false;
			}
			// are destroyed?
			if(mConditionIndicator.isExtremelyLow())
			{
				return false;
			}
			return true;
		}

		public bool isExtremelyDamaged()
		{
			return mConditionIndicator.isExtremelyLow();
		}

		// Operatable module without operator = show description item.
		public void updateDescriptionItems()
		{
			// Outside this branch, such as when the construction is unpowered, any Unoperated item
			// already present is left as it is.
			if(isOperational() && hasFlag(ModuleType.FlagRemotelyOperated))
			{
				if(mOperatorComponent != null)
				{
					if(mDescriptionItems.contains(DescriptionItem.Unoperated))
					{
						mDescriptionItems.remove(DescriptionItem.Unoperated);
					}
				}
				else if(!mDescriptionItems.contains(DescriptionItem.Unoperated))
				{
					mDescriptionItems.add(DescriptionItem.Unoperated);
				}
			}
		}

		/// <summary>
		/// Passing null clears the surveyor and removes the Surveyed item. isSurveyed reads only
		/// this field.
		/// </summary>
		public void setSurveyorComponent(ConstructionComponent surveyorComponent)
		{
			mSurveyorComponent = surveyorComponent;
			if(mSurveyorComponent != null)
			{
				if(!mDescriptionItems.contains(DescriptionItem.Surveyed))
				{
					mDescriptionItems.add(DescriptionItem.Surveyed);
				}
			}
			else if(mDescriptionItems.contains(DescriptionItem.Surveyed))
			{
				mDescriptionItems.remove(DescriptionItem.Surveyed);
			}
		}

		/// <summary>
		/// Built constructions get their signs refreshed when canDisplayWarnings allows it, or
		/// cleared when it does not, and always get their colour recomputed. Unbuilt ones only
		/// toggle the HighPriority sign.
		/// </summary>
		public void updateWarnings()
		{
			if(isBuilt())
			{
				if(canDisplayWarnings())
				{
					if(mEnabled)
					{
						// Only operatables...
						if(hasFlag(ModuleType.FlagRemotelyOperated))
						{
							if(mOperatorComponent != null)
							{
								// clear the unoperated sign, if there is an operator component
								setSignDisabled(SignType.Unoperated);
							}
							else
							{
								setSignEnabled(SignType.Unoperated, Sign.Severity.Low);
							}
						}
						setSignDisabled(SignType.Disabled);
						updateSign(mConditionIndicator, SignType.Condition);
						// Only consumers, meaning a negative maximum generation, that already
						// belong to a grid get the power sign. Producers and constructions without
						// a grid never show it.
						if(!mPower && mGrid != null && getMaxPowerGeneration() < 0.0f)
						{
							// show power sign if unpowered consumer
							setSignEnabled(SignType.Power, Sign.Severity.Critical);
						}
						else
						{
							setSignDisabled(SignType.Power);
						}
						if(mLocked)
						{
							setSignEnabled(SignType.Locked, Sign.Severity.Low);
						}
						else
						{
							setSignDisabled(SignType.Locked);
							if(mHighPriority)
							{
								setSignEnabled(SignType.HighPriority, Sign.Severity.Low);
							}
							else
							{
								setSignDisabled(SignType.HighPriority);
							}
						}
						// A water sign is raised only when there is a grid and no water, and it is
						// removed only once water arrives. Losing the grid alone leaves an
						// existing sign in place.
						if(getWaterGeneration() < 0.0f)
						{
							if(hasSign(SignType.Water))
							{
								// if we have water, turn off the water sign
								if(mHasWater)
								{
									setSignDisabled(SignType.Water);
								}
							}
							else if(!mHasWater && mGrid != null)
							{
								setSignEnabled(SignType.Water, Sign.Severity.Critical);
							}
						}
						if(requiresOxygen())
						{
							// Once the oxygen sign exists, this branch only updates its severity
							// or removes it. The message below therefore fires only when the sign
							// first appears.
							if(hasSign(SignType.Oxygen))
							{
								if(!mOxygenIndicator.isLow())
								{
									setSignDisabled(SignType.Oxygen);
								}
								else
								{
									setSignEnabled(SignType.Oxygen, mOxygenIndicator.getSignSeverity());
								}
							}
							else if(mOxygenIndicator.isLow())
							{
								// Three guards keep new or isolated modules quiet: accumulated
								// build time beyond the threshold, being a Module, and the checks
								// in shouldDisplayWarningMessages.
								if(mTimeBuilt > MessageTimeThreshold
								   && this is Module
								   && shouldDisplayWarningMessages())
								{
									Message message = new Message(StringList.get("message_structure_no_oxygen", getName()),
									                              ResourceList.StaticIcons.OxygenConsumption,
									                              this);
									message.setCondensedMessage(Message.StructuresNoOxygen);
									Singleton<MessageLog>.getInstance().addMessage(message);
								}
								setSignEnabled(SignType.Oxygen, mOxygenIndicator.getSignSeverity());
							}
						}
					}
					else
					{
						// A disabled construction skips every check above and gets the Disabled
						// sign with critical severity.
						setSingleSignEnabled(SignType.Disabled, Sign.Severity.Critical);
					}
				}
				else
				{
					clearSigns();
				}
				// Runs for every built construction, even when signs are hidden, so the colour
				// still reflects power, water and oxygen.
				setColor(calculateColor());
			}
			else if(mHighPriority)
			{
				setSignEnabled(SignType.HighPriority, Sign.Severity.Low);
			}
			else
			{
				setSignDisabled(SignType.HighPriority);
			}
		}

		/// <summary>
		/// The change is scaled by OxygenChangeFactor and by the inverse of volume. For example,
		/// consuming 4 in a volume of 10 lowers the indicator by 4 × 0.5 / 10 = 0.2. An invalid
		/// indicator is not touched.
		/// </summary>
		public void decreaseOxygen(float oxygenVolume)
		{
			if(mOxygenIndicator.isValidValue())
			{
				mOxygenIndicator.decrease(oxygenVolume * OxygenChangeFactor / getVolume());
			}
		}

		private void updateOxygen(float timeStep)
		{
			// a construction will require oxygen if it is in the interior
			if(requiresOxygen())
			{
				// determine volume of construction
				// this is used later to calculate the oxygen difference
				// between two constructions
				float volume = getVolume();
				// An indicator without a valid value is set to 0, so the arithmetic below starts
				// from an empty room.
				if(!mOxygenIndicator.isValidValue())
				{
					mOxygenIndicator.setValue(0.0f);
				}
				// leak oxygen when extremely damaged
				if(isExtremelyDamaged())
				{
					// A wrecked interior leaks 0.5 per time unit, on top of any exchange with its
					// links.
					mOxygenIndicator.decrease(0.5f * timeStep);
				}
				// Exchange only pulls from richer neighbours. A locked construction, or a locked
				// link, therefore takes no part in either direction.
				if(!mLocked)
				{
					// spread the oxygen
					for(int i = mLinks.Count, j = 0; j < i; ++j)
					{
						Construction link = mLinks[j];
						if(link.mOxygenIndicator.isValidValue() && !link.isLocked())
						{
							float linkOxygen = link.mOxygenIndicator.getValue();
							float linkVolume = link.getVolume();
							// If there's oxygen and it's greater than our own...
							if(linkOxygen > 0.1f && linkOxygen > mOxygenIndicator.getValue())
							{
								// transfer factor, capped at 1
								float factor  = Mathf.Min((linkOxygen - mOxygenIndicator.getValue()) * 10.0f, 1.0f);
								// With a time step of 0.01 and the link at 0.8, value is 0.01 × 25
								// × 0.8 = 0.2. A link volume of 20 loses 0.01 and an own volume of
								// 10 gains 0.02, so the amount moved is scaled by each side's
								// volume.
								float value = timeStep * OxygenCirculationFactor * linkOxygen * factor;
								// drain them and increase our own
								link.mOxygenIndicator.decrease(value / linkVolume);
								mOxygenIndicator.increase(value / volume);
							}
						}
					}
				}
				// Only an operational construction adds or removes its own oxygen. For example, a
				// generation of -2 in a volume of 10 over 1 time unit removes 0.5 × 2 / 10 = 0.1.
				if(isOperational())
				{
					int oxygenGeneration = getOxygenGeneration();
					if(oxygenGeneration > 0)
					{
						mOxygenIndicator.increase(OxygenChangeFactor * oxygenGeneration * timeStep / volume);
					}
					else if(oxygenGeneration < 0)
					{
						mOxygenIndicator.decrease(OxygenChangeFactor * -oxygenGeneration * timeStep / volume);
					}
				}
			}
		}

		public virtual float distanceTo(Vector3 position)
		{
			// Distance is measured to the root object's position. Subclasses may measure
			// differently.
			return (mObject.transform.position - position).magnitude;
		}

		public override bool isDestroyed()
		{
			return mObject == null;
		}

		public override bool isDeleteable(out bool buttonEnabled)
		{
			// Deleting is always offered, but the button is disabled when
			// Grid.isSplitterConstruction reports this construction.
			if(Grid.isSplitterConstruction(this))
			{
				buttonEnabled = false;
			}
			else
			{
				buttonEnabled = true;
			}
			return true;
		}

		/// <summary>
		/// An extremely damaged construction never gets the menu. Interior constructions need a
		/// built interior link, and others need any built link.
		/// </summary>
		public override bool isActionMenuEnabled()
		{
			bool actionMenuEnabled = false;

			if(isExtremelyDamaged())
			{
				actionMenuEnabled = false;
			}
			else if(getLocation() == Location.Interior)
			{
				actionMenuEnabled = isBuilt() && anyBuiltInteriorLinks();
			}
			else
			{
				actionMenuEnabled = isBuilt() && anyBuiltLinks();
			}
			return actionMenuEnabled;
		}

		/// <summary>
		/// Returns the live list, so callers that change it change this construction's components.
		/// </summary>
		public List<ConstructionComponent> getComponents()
		{
			return mComponents;
		}

		public int getComponentCount()
		{
			return mComponents.Count;
		}

		public ConstructionComponent getComponent(int i)
		{
			return mComponents[i];
		}

		/// <summary>
		/// On placement, only the floors stay visible, the floor's original emission colour is
		/// saved and blacked out, and the under-construction colour is applied without easing.
		/// </summary>
		public override void onPlaced()
		{
			base.onPlaced();
			hideAllButFloors(mModel);
			if(mObjectFloor != null && mObjectFloor.hasProperty(ShaderProperty.EmissionColor))
			{
				mOriginalEmissionColor = mObjectFloor.getFirstMaterial().GetColor(ShaderProperty.EmissionColor);
				mObjectFloor.setColorPropertyRecursive(ShaderProperty.EmissionColor, Color.black);
			}
			setColor(ColorUnderConstruction, true);
		}

		/// <summary>
		/// The recursion does not descend into a child tagged DomeFloor, so that child's own
		/// subtree is left as it was.
		/// </summary>
		private void hideAllButFloors(GameObject gameObject)
		{
			foreach(Transform child in gameObject.transform)
			{
				if(!child.gameObject.CompareTag("DomeFloor"))
				{
					child.gameObject.setVisibleRecursive(false);
					hideAllButFloors(child.gameObject);
				}
			}
		}

		// default...
		public override void startBuilding()
		{
			// Tasks are built in a fixed order of tagged parts. addBuildTask drops any part that
			// is missing or inactive.
			mBuildTasks = new List<BuildTask>();
			mCurrentBuildTask = 0;
			addBuildTask(mModel.findTaggedObject("DomeBase"));
			addBuildTask(mModel.findTaggedObject("DomeStatic"));
			addBuildTask(mModel.findTaggedObject("DomeOpaque"));
			addBuildTask(mModel.findTaggedObject("DomeTranslucent"));
			addBuildTask(mModel.findTaggedObject("DomeStaticTranslucent"));
			List<GameObject> props = mModel.findTaggedObjects("DomeProp");
			if(props.Count > 0)
			{
				// Props are shared round-robin over three tasks. With 7 props, the first task gets
				// 0, 3 and 6, the second gets 1 and 4, and the third gets 2 and 5. If a lead prop
				// is inactive, its task is null and its secondaries join no task.
				BuildTask firstTask = addBuildTask(props[0]);
				if(firstTask != null)
				{
					for(int i = 3; i < props.Count; i = i + 3)
					{
						firstTask.addSecondaryObject(props[i]);
					}
				}
			}
			if(props.Count > 1)
			{
				BuildTask secondTask = addBuildTask(props[1]);
				if(secondTask != null)
				{
					for(int j = 4; j < props.Count; j = j + 3)
					{
						secondTask.addSecondaryObject(props[j]);
					}
				}
			}
			if(props.Count > 2)
			{
				BuildTask thirdTask = addBuildTask(props[2]);
				if(thirdTask != null)
				{
					for(int i = 5; i < props.Count; i = i + 3)
					{
						thirdTask.addSecondaryObject(props[i]);
					}
				}
			}
			// The base call comes last, after the task list is ready for updateBuild.
			base.startBuilding();
		}

		private BuildTask addBuildTask(GameObject gameObject)
		{
			// Inactive objects are skipped, so the task count, and with it each task's share of
			// progress, depends on the model's active parts.
			if(gameObject != null && gameObject.activeSelf)
			{
				BuildTask buildTask = new BuildTask(gameObject);
				mBuildTasks.Add(buildTask);
				return buildTask;
			}
			return null;
		}

		public override void onBuilt()
		{
			// The order matters. Indicators go into mIndicators before updateWarnings reads them,
			// and resetGrid forces a new grid on the next update that includes this construction.
			base.onBuilt();
			mModel.setVisibleRecursive(true);
			mIndicators.Add(mConditionIndicator);
			mIndicators.Add(mOxygenIndicator);
			updateWarnings();
			resetGrid();
			mLightEnabled = !Singleton<EnvironmentManager>.getInstance().isDay();
			// Hide dome when extremely damaged.
			if(isExtremelyDamaged() && mObjectTranslucent != null)
			{
				mObjectTranslucent.SetActive(false);
			}
			if(mObjectFloor != null && mObjectFloor.hasProperty(ShaderProperty.EmissionColor))
			{
				mObjectFloor.setColorPropertyRecursive(ShaderProperty.EmissionColor, mOriginalEmissionColor);
			}
			setColor(calculateColor());
			// The task list is dropped here. updateBuild must not run after onBuilt.
			mBuildTasks = null;
			mOnBuiltCallback(this);
		}

		protected void playDefaultAnimation(bool value, WrapMode wrapMode)
		{
			// Cleared first, so a stopped animation is no longer rescaled by onTimeScaleChanged.
			mCurrentAnimationState = null;
			if(mModel != null)
			{
				Animation animation = mModel.GetComponent<Animation>();
				if(animation != null)
				{
					if(value)
					{
						string clipName = animation.clip.name;
						mCurrentAnimationState = animation[clipName];
						mCurrentAnimationState.speed = getAnimationSpeed();
						mCurrentAnimationState.wrapMode = wrapMode;
						// CrossFade starts only when nothing is playing. Otherwise only speed and
						// wrap mode change on the clip state.
						if(!animation.isPlaying)
						{
							animation.CrossFade(clipName);
						}
					}
					else
					{
						if(animation.isPlaying)
						{
							animation.Stop();
						}
					}
				}
			}
		}

		public void playAnimation(string name, WrapMode wrapMode, float speed = 1.0f)
		{
			// Unlike playDefaultAnimation, there is no check for a model or an Animation
			// component, so both must exist.
			Animation animation = mModel.GetComponent<Animation>();
			AnimationState animationState = animation[name];
			if(animationState != null)
			{
				animation.wrapMode = wrapMode;
				mCurrentAnimationState = animation[name];
				mCurrentAnimationState.speed = getAnimationSpeed() * speed;
				animation.CrossFade(name);
			}
			else
			{
				Debug.LogWarning("Could not find animation: " + name + " in model " + mModel.name);
			}
		}

		public virtual float getAnimationSpeed()
		{
			// Animations run at a quarter of the reduced time scale and follow it through
			// onTimeScaleChanged.
			return Singleton<TimeManager>.getInstance().getReducedTimeScale() * 0.25f;
		}

		private void translateBuildObject(GameObject gameObject, float progress, float scale)
		{
			gameObject.setVisibleRecursive(true);
			// Raises the object from scale below its rest position up to rest. For example, with a
			// scale of 4 and progress 0.25, its local y is -3.
			gameObject.transform.localPosition = new Vector3(0.0f, -scale * (1.0f - progress), 0.0f);
		}

		public override bool updateBuild(float timeStep)
		{
			float progress = mBuildProgress.getValue();
			// Any build progress clears the high priority flag.
			setHighPriority(false);
			if(mCurrentBuildTask < mBuildTasks.Count)
			{
				BuildTask buildTask = mBuildTasks[mCurrentBuildTask];
				if(buildTask.getGameObject().activeSelf)
				{
					float taskScale = 1.0f / mBuildTasks.Count;
					// Global progress is split evenly between tasks. With 4 tasks, taskScale is
					// 0.25, so a progress of 0.6 on task 2 gives (0.6 − 0.5) / 0.25 = 0.4.
					float taskProgress = Mathf.Clamp01((progress - mCurrentBuildTask * taskScale) / taskScale);
					float height = buildTask.getExtents().y * 2.0f;
					GameObject primaryGameObject = buildTask.getGameObject();

					// Translucent dome tasks fade the whole translucent object in instead of
					// raising the task's object.
					if(primaryGameObject.CompareTag("DomeTranslucent") 
					   || primaryGameObject.CompareTag("DomeStaticTranslucent"))
					{
						animateAlpha(mObjectTranslucent, taskProgress);
					}
					else
					{
						translateBuildObject(primaryGameObject, taskProgress, height);
						for(int i = 0; i < buildTask.getSecondaryObjectCount(); ++i)
						{
							translateBuildObject(buildTask.getSecondaryObject(i), taskProgress, height);
						}
					}
					// At most one task advances per call, even if progress has already passed
					// several slices.
					if(taskProgress >= 1.0f)
					{
						++mCurrentBuildTask;
					}
				}
				else
				{
					// A task whose object was deactivated after startBuilding is skipped without
					// being animated.
					mCurrentBuildTask++;
				}
			}
			return base.updateBuild(timeStep);
		}

		public void animateAlpha(GameObject gameObject, float progress)
		{
			if(gameObject != null)
			{
				gameObject.setVisibleRecursive(true);
				Color color = mColor;
				// Alpha comes from progress and the RGB channels from the current colour. The
				// object is also reset to its rest position.
				color.a = Mathf.Clamp01(progress);
				gameObject.setColorRecursive(color);
				gameObject.transform.localPosition = Vector3.zero;
			}
		}

		/// <summary>
		/// Used as a divisor in the oxygen code. Subclasses that take part in oxygen exchange
		/// supply a real volume.
		/// </summary>
		public virtual float getVolume()
		{
			return 0.0f;
		}

		public override float getHeight()
		{
			return getRadius();
		}

		public virtual float getLongRadius()
		{
			return getRadius();
		}

		public override void setColor(Color color, bool immediate = false)
		{
			// Without immediate, only the target changes, and updateTargetColor eases toward it
			// over later frames.
			mTargetColor = color;
			if(immediate)
			{
				mColor = color;
				if(isBuilt())
				{
					// A built model gets the same extra argument that updateTargetColor passes. An
					// unbuilt model is coloured without it.
					mModel.setColorRecursive(color, 0x403800);
				}
				else
				{
					mModel.setColorRecursive(color);
				}
			}
		}

		// oxygen requirement...
		public bool requiresOxygen()
		{
			// Only built interior constructions take part in oxygen simulation and oxygen
			// warnings.
			return getLocation() == Location.Interior && isBuilt();
		}

		// These are all overriden...
		public virtual int getPowerGeneration()
		{
			return 0;
		}

		public virtual int getWaterGeneration()
		{
			return 0;
		}

		public virtual int getMaxWaterGeneration()
		{
			return 0;
		}

		public virtual int getMaxPowerGeneration()
		{
			return 0;
		}

		public virtual int getOxygenGeneration()
		{
			return 0;
		}

		public virtual int getPowerStorageCapacity()
		{
			return 0;
		}

		public virtual int getWaterStorageCapacity()
		{
			return 0;
		}

		public virtual int getStoredPower()
		{
			return 0;
		}

		public virtual int getStoredWater()
		{
			return 0;
		}

		public override Vector3 getPosition()
		{
			return mObject.transform.position;
		}

		public void setPosition(Vector3 position)
		{
			mObject.transform.position = position;
		}

		public virtual bool isLinkable()
		{
			return true;
		}

		public void setRenderTop(bool renderTop)
		{
			// Only the target is set here. updateTopRender fades mTopAlpha toward it.
			mTargetTopAlpha = renderTop ? 1.0f : 0.0f;
		}

		private bool canDisplayWarnings()
		{
			// Exact comparison works because updateTopRender clamps mTopAlpha to exactly 1 at the
			// end of a fade.
			return (mTopAlpha == 1.0f || getLocation() == Location.Exterior)
				&& isBuilt()
				&& this is Module;
		}

		public bool isTopOn()
		{
			return mTopAlpha == 1.0f;
		}

		protected void updateTopRender(float timeStep, bool force = false)
		{
			// Only built constructions that are not wrecked fade their top.
			if(mState == BuildableState.Built && !isExtremelyDamaged())
			{
				float targetTopAlpha = mTargetTopAlpha;
				Vector3 toCamera = CameraManager.getInstance().getPosition() - getPosition();
				toCamera.y = 0.0f;
				float renderDistance = Constants.RenderDomesDistance;
				float factor = ExtraQualitySettings.getQualityLevelSettings().LayerDistanceFactor;
				if(factor < 1.0f)
				{
					renderDistance = renderDistance * factor;
				}
				// Beyond the render distance, which the quality factor can shorten, the top is
				// forced on whatever mTargetTopAlpha says.
				if(toCamera.sqrMagnitude > renderDistance * renderDistance)
				{
					targetTopAlpha = 1.0f;
				}
				if(mTopAlpha != targetTopAlpha || force)
				{
					float sign = Mathf.Sign(targetTopAlpha - mTopAlpha);
					bool wasDone = mTopAlpha == 1.0f || mTopAlpha == 0.0f;
					// Each call moves alpha by 2 × timeStep. setRenderTops with force passes 1,
					// which completes a fade in one call.
					mTopAlpha = Mathf.Clamp01(mTopAlpha + sign * (timeStep * 2.0f));
					bool topOn = mTopAlpha > 0.0f;
					if(mObjectOpaque != null)
					{
						// The opaque part hides once a fade-out drops below 0.85 and shows once a
						// fade-in passes 0.15, so it changes early in either direction.
						mObjectOpaque.SetActive((sign < 0.0f && mTopAlpha > 0.85f) || (sign > 0.0f && mTopAlpha > 0.15f));
					}
					if(mObjectTranslucent != null && mObjectTranslucent.CompareTag("DomeTranslucent"))
					{
						mObjectTranslucent.SetActive(topOn);
						if(topOn)
						{
							Color color = mColor;
							color.a = mTopAlpha;
							mObjectTranslucent.setColorRecursive(color);
						}
					}
					// The lock visibility hook runs on the first step of a fade, when alpha was
					// still at 0 or 1.
					if(wasDone)
					{
						updateLockVisibility();
					}
					// When a fade ends, warnings are refreshed because canDisplayWarnings depends
					// on a fully visible top. Selection outlines are also refreshed.
					if(mTopAlpha == 0.0f || mTopAlpha == 1.0f)
					{
						updateWarnings();
						if(isSelected() && getSelectionModel() != null)
						{
							Selection.refreshOutlines();
						}
					}
				}
			}
		}

		public bool shouldDisplayWarningMessages()
		{
			// Requires a Module with a built interior link and more than the threshold of build
			// time.
			return this is Module && anyBuiltInteriorLinks() && mTimeBuilt > MessageTimeThreshold;
		}

		private void updateTargetColor(float timeStep)
		{
			if(mTargetColor != mColor && mModel != null)
			{
				// Each channel moves by a fixed 2 × timeStep toward its target. The move does not
				// scale with the gap.
				Vector3 targetColor = new Vector3(Mathf.Sign(mTargetColor.r - mColor.r),
				                                  Mathf.Sign(mTargetColor.g - mColor.g),
				                                  Mathf.Sign(mTargetColor.b - mColor.b));
				float colorDelta = timeStep * 2.0f;
				mColor.r += targetColor.x * colorDelta;
				mColor.g += targetColor.y * colorDelta;
				mColor.b += targetColor.z * colorDelta;
				// The colour snaps to the target once every channel is within twice the step. For
				// example, with a time step of 0.05, the step is 0.1 and the snap distance is 0.2.
				float threshold = colorDelta * 2.0f;
				if(Mathf.Abs(mColor.r - mTargetColor.r) <= threshold
				   && Mathf.Abs(mColor.g - mTargetColor.g) <= threshold
				   && Mathf.Abs(mColor.b - mTargetColor.b) <= threshold)
				{
					mColor = mTargetColor;
				}
				mModel.setColorRecursive(mColor, 0x403800);
				// The translucent part takes the eased colour with the current top alpha, unless
				// it is tagged DomeStaticTranslucent.
				if(mObjectTranslucent != null && !mObjectTranslucent.CompareTag("DomeStaticTranslucent"))
				{
					mObjectTranslucent.setColorRecursive(new Color(mColor.r, mColor.g, mColor.b, mTopAlpha));
				}
			}
		}

		/// <summary>
		/// Hook with no behaviour here. updateTopRender calls it as a fade starts.
		/// </summary>
		public virtual void updateLockVisibility()
		{
		}

		public override void setSelected(bool selected)
		{
			base.setSelected(selected);
		}

		/// <summary>
		/// The first matching case wins. For example, an unpowered consumer that also lacks water
		/// shows the power-off colour, not the no-water colour.
		/// </summary>
		public Color calculateColor()
		{
			Color color;
			if(isExtremelyDamaged())
			{
				color = ColorPowerOff;
			}
			else if(!isBuilt())
			{
				color = ColorUnderConstruction;
			}
			else if(!mPower && getMaxPowerGeneration() < 0.0f)
			{
				color = ColorPowerOff;
			}
			else if(!mHasWater && getMaxWaterGeneration() < 0.0f)
			{
				color = ColorNoWater;
			}
			else if(mOxygenIndicator.isLow())
			{
				color = ColorLowOxygen;
			}
			else
			{
				color = ColorNormal;
			}
			return color;
		}

		public void setPower(bool power)
		{
			// Changes only when the value differs, and then refreshes descriptions and starts
			// easing to the new colour.
			if(power != mPower)
			{
				mPower = power;
				updateGenerationDescriptions();
				setColor(calculateColor());
			}
		}

		public virtual void setLocked(bool locked)
		{
			// Exterior constructions cannot be locked. Setting the current value again does
			// nothing.
			if(getLocation() == Location.Interior && locked != mLocked)
			{
				mLocked = locked;
				updateWarnings();
			}
		}

		public bool isPowered()
		{
			return mPower;
		}

		public void setHasWater(bool hasWater)
		{
			// Acts only on a change. It refreshes the oxygen description and the colour target.
			if(hasWater != mHasWater)
			{
				mHasWater = hasWater;
				updateOxygenDescription();
				setColor(calculateColor());
			}
		}

		public bool hasWater()
		{
			return mHasWater;
		}

		public void setHighPriority(bool highPriority)
		{
			mHighPriority = highPriority;
			if(highPriority)
			{
				mDescriptionItems.add(DescriptionItem.HighPriority);
			}
			else
			{
				mDescriptionItems.remove(DescriptionItem.HighPriority);
			}
			// Components refresh their own warnings too, since the flag can affect their signs.
			updateWarnings();
			for(int i = 0; i < mComponents.Count; ++i)
			{
				mComponents[i].updateWarnings();
			}
		}

		public override bool isHighPriority()
		{
			return mHighPriority;
		}

		public void setGrid(Grid grid)
		{
			mGrid = grid;
		}

		public Grid getGrid()
		{
			return mGrid;
		}

		public List<Construction> getLinks()
		{
			return mLinks;
		}

		public int getLinkCount()
		{
			return mLinks.Count;
		}

		public Construction getLink(int index)
		{
			return mLinks[index];
		}

		/// <summary>
		/// Looks two links away: returns true when any direct link has otherConstruction among its
		/// own links. A direct link to it alone does not count.
		/// </summary>
		public bool isLinkedTo(Construction otherConstruction)
		{
			for(int i = 0; i < mLinks.Count; ++i)
			{
				Construction link = mLinks[i];
				for(int j = link.getLinkCount(), k = 0; k < j; ++k)
				{
					if(link.getLink(k) == otherConstruction)
					{
						return true;
					}
				}
			}
			return false;
		}

		public void addLink(Connection link)
		{
			// No duplicate check is made.
			mLinks.Add(link);
		}

		public virtual void removeLink(Construction construction)
		{
			// Removing a construction that is not linked only logs a warning.
			if(!mLinks.Remove(construction))
			{
				Debug.LogWarning("Construction " + construction.getName() + " could not be removed from " + getName());
			}
		}

		public virtual bool hasFlag(int flag)
		{
			// Every flag test on a base construction is false, which turns off the operator,
			// growing and dome branches.
			return false; // no flags in the base construction class
		}

		public void addComponent(ConstructionComponent component)
		{
			mComponents.Add(component);
		}

		/// <summary>
		/// Rebalances the grid when one is assigned, then refreshes power and water descriptions so
		/// the removed component's share disappears.
		/// </summary>
		public void removeComponent(ConstructionComponent component)
		{
			mComponents.Remove(component);
			if(mGrid != null)
			{
				mGrid.calculateBalance();
			}
			updatePowerDescription();
			updateWaterDescription();
		}

		public void onComponentBuilt()
		{
			// Without a grid, neither the balance nor the descriptions are refreshed here.
			if(mGrid != null)
			{
				mGrid.calculateBalance();
				updatePowerDescription();
				updateWaterDescription();
			}
		}

		public bool isBreathable()
		{
			// An invalid oxygen value counts as not breathable.
			return mOxygenIndicator.isValidValue() && !mOxygenIndicator.isLow();
		}

		public override bool isSurvivable(Character character)
		{
			return isBreathable() || !character.requiresOxygen();
		}

		protected void initPowerDescription(float powerGeneration)
		{
			// Zero generation creates nothing. The grid indicator is added only for producers or
			// constructions with storage, not for plain consumers.
			if(powerGeneration != 0.0f)
			{
				mPowerDescriptionItem = new DescriptionItem();
				mDescriptionItems.add(mPowerDescriptionItem);
				if(powerGeneration > 0.0f || getPowerStorageCapacity() > 0.0f)
				{
					mPowerGridIndicator = new Indicator(StringList.get("power_grid"),
					                                    ResourceList.StaticIcons.PowerGrid,
					                                    IndicatorType.PowerGrid,
					                                    0.0f,
					                                    1.0f);
					mIndicators.Add(mPowerGridIndicator);
				}
				updatePowerDescription();
			}
		}

		public void updatePowerDescription()
		{
			if(mPowerDescriptionItem != null)
			{
				int generation = getPowerGeneration();
				int maxGeneration = getMaxPowerGeneration();
				Texture2D texture;
				string text;
				string tooltip;
				// A maximum of 0 or more is shown as generation. For example, 30 of a possible 50
				// reads as the two values joined by a slash.
				if(maxGeneration >= 0)
				{
					// positive or 0 generation
					maxGeneration = getMaxPowerGeneration();
					texture = ResourceList.StaticIcons.PowerGeneration;
					text = Util.gridResourceToString(generation) + " / " + Util.gridResourceToString(maxGeneration);
					tooltip = StringList.get("tooltip_power_generation", Util.powerToString(generation), Util.powerToString(maxGeneration));
				}
				else
				{
					// negative generation
					texture = ResourceList.StaticIcons.PowerConsumption;
					text = Util.gridResourceToString(-generation);
					// When built and enabled components also consume power, the tooltip lists
					// their share next to the total.
					int componentPowerGeneration = getComponentPowerGeneration();
					if(componentPowerGeneration < 0)
					{
						tooltip = StringList.get("tooltip_power_consumption_components",
						                         Util.powerToString(-generation),
						                         Util.powerToString(-componentPowerGeneration));
					}
					else
					{
						tooltip = StringList.get("tooltip_power_consumption", Util.powerToString(-generation));
					}
				}
				mPowerDescriptionItem.setText(text);
				mPowerDescriptionItem.setTooltip(tooltip);
				mPowerDescriptionItem.setIcon(texture);
			}
		}

		public virtual bool anyWaterGeneratingComponents()
		{
			return false;
		}

		protected void initWaterDescription(float waterGeneration)
		{
			// The description item and the grid indicator are decided separately. A storage-only
			// construction with zero generation gets the indicator but no item.
			if(waterGeneration != 0.0f || anyWaterGeneratingComponents())
			{
				mWaterDescriptionItem = new DescriptionItem();
				mDescriptionItems.add(mWaterDescriptionItem);
				updateWaterDescription();
			}
			if(waterGeneration > 0.0f || getWaterStorageCapacity() > 0.0f)
			{
				mWaterGridIndicator = new Indicator(StringList.get("water_grid"),
				                                    ResourceList.StaticIcons.WaterGrid,
				                                    IndicatorType.WaterGrid);
				mIndicators.Add(mWaterGridIndicator);
			}
		}

		protected void updateWaterDescription()
		{
			if(mWaterDescriptionItem != null)
			{
				int generation = getWaterGeneration();
				int maxGeneration = getMaxWaterGeneration();
				Texture2D icon = maxGeneration > 0 ? ResourceList.StaticIcons.WaterGeneration : ResourceList.StaticIcons.WaterConsumption;
				mWaterDescriptionItem.setIcon(icon);
				// Unlike power, a maximum of exactly 0 falls into the consumption branch.
				if(maxGeneration > 0)
				{
					mWaterDescriptionItem.setText(Util.gridResourceToString(generation) + "/" + Util.gridResourceToString(getMaxWaterGeneration()));
					mWaterDescriptionItem.setTooltip(StringList.get("tooltip_water_generation") + ": " + Util.gridResourceToString(generation));
				}
				else
				{
					mWaterDescriptionItem.setText(Util.gridResourceToString(-generation));
					int componentWaterGeneration = getComponentWaterGeneration();
					if(componentWaterGeneration == 0)
					{
						mWaterDescriptionItem.setTooltip(StringList.get("tooltip_water_consumption") + ": " + Util.gridResourceToString(-generation));
					}
					else
					{
						mWaterDescriptionItem.setTooltip(StringList.get("tooltip_water_consumption_components",
						                                                Util.gridResourceToString(-generation),
						                                                Util.gridResourceToString(-componentWaterGeneration)));
					}
				}
			}
		}

		protected void updateOxygenDescription()
		{
			int generation = getOxygenGeneration();
			// Created the first time generation is nonzero and kept afterwards. A later generation
			// of 0 then shows 0 with the consumption icon.
			if(generation != 0 && mOxygenDescriptionItem == null)
			{
				mOxygenDescriptionItem = new DescriptionItem();
				mDescriptionItems.add(mOxygenDescriptionItem);
			}
			if(mOxygenDescriptionItem != null)
			{
				mOxygenDescriptionItem.setText(Mathf.Abs(generation).ToString());
				Texture2D icon = generation > 0 ? ResourceList.StaticIcons.OxygenGeneration : ResourceList.StaticIcons.OxygenConsumption;
				mOxygenDescriptionItem.setIcon(icon);
				string label = generation > 0 ? "tooltip_oxygen_generation" : "tooltip_oxygen_consumption";
				mOxygenDescriptionItem.setTooltip(StringList.get(label, (float)Mathf.Abs(generation)));
			}
		}

		public void setLightEnabled(bool enabled)
		{
			mLightEnabled = enabled;
		}

		public void updateLight(float timeStep)
		{
			EnvironmentManager environmentManager = Singleton<EnvironmentManager>.getInstance();
			if(isEmittingLight())
			{
				Module module = this as Module;
				// Only dome modules get a light. Other constructions never create one.
				if(module != null && module.hasFlag(ModuleType.FlagDome))
				{
					if(mLightComponent == null)
					{
						mLightComponent = createLight(0.0f);
					}
					float range = getRadius() * environmentManager.getDomeLightRange();
					if(range != mLightComponent.range)
					{
						mLightComponent.range = range;
					}
					Vector3 localPosition = new Vector3(0.0f, getHeight() * environmentManager.getDomeLightHeight(), 0.0f);
					if(localPosition != mLightComponent.gameObject.transform.localPosition)
					{
						mLightComponent.gameObject.transform.localPosition = localPosition;
					}
					float intensity = environmentManager.getDomeLightIntensity();
					// When the top is set to hidden, the light runs at 75% of the environment
					// intensity.
					if(mTargetTopAlpha == 0.0f)
					{
						intensity = intensity * 0.75f;
					}
					// Intensity rises by timeStep per call until it is within one step of the
					// target, and drops straight to the target if it is above it.
					if(mLightComponent.intensity < intensity - timeStep)
					{
						mLightComponent.intensity += timeStep;
					}
					else if(mLightComponent.intensity > intensity)
					{
						mLightComponent.intensity = intensity;
					}
					if(ExtraQualitySettings.getQualityLevelSettings().PointLightShadows)
					{
						mLightComponent.shadows = LightShadows.Hard;
						mLightComponent.shadowStrength = 0.75f;
					}
					Color color = environmentManager.getDomeLightColor();
					if(color != mLightComponent.color)
					{
						mLightComponent.color = color;
					}
				}
			}
			else if(mLightComponent != null)
			{
				// When the light should be off, intensity falls by timeStep per call, and the
				// light object is destroyed once less than one step remains.
				if(mLightComponent.intensity > timeStep)
				{
					mLightComponent.intensity = mLightComponent.intensity - timeStep;
				}
				else
				{
					Object.Destroy(mLightComponent.gameObject);
					mLightComponent = null;
				}
			}
		}

		private bool isEmittingLight()
		{
			return mPower && mEnabled && isBuilt() && mLightEnabled;
		}

		private Light createLight(float intensity)
		{
			EnvironmentManager environmentManager = Singleton<EnvironmentManager>.getInstance();
			GameObject lightObject = new GameObject();
			// Parenting to the root object moves the light with the construction, and Unity
			// destroys it with mObject.
			lightObject.transform.parent = mObject.transform;
			lightObject.name = "Light";
			Light light = lightObject.AddComponent<Light>();
			light.type = LightType.Point;
			light.intensity = intensity;
			light.renderMode = LightRenderMode.ForceVertex;
			light.range = getRadius() * environmentManager.getDomeLightRange();
			light.gameObject.transform.localPosition = new Vector3(0.0f, getHeight() * environmentManager.getDomeLightHeight(), 0.0f);
			light.color = environmentManager.getDomeLightColor();
			return light;
		}

		public Indicator getOxygenIndicator()
		{
			return mOxygenIndicator;
		}

		/// <summary>
		/// Sums the component type's power generation for components that are both built and
		/// enabled.
		/// </summary>
		protected int getComponentPowerGeneration()
		{
			int generation = 0;
			for(int count = mComponents.Count, i = 0; i < count; ++i)
			{
				ConstructionComponent component = mComponents[i];
				if(component.isBuilt() && component.isEnabled())
				{
					generation += component.getComponentType().getPowerGeneration();
				}
			}
			return generation;
		}

		protected int getComponentWaterGeneration()
		{
			int generation = 0;
			for(int count = mComponents.Count, i = 0; i < count; ++i)
			{
				ConstructionComponent component = mComponents[i];
				if(component.isBuilt() && component.isEnabled())
				{
					generation += component.getComponentType().getWaterGeneration();
				}
			}
			return generation;
		}

		public double getTimeBuilt()
		{
			return mTimeBuilt;
		}

		// damaged for specializations that can repair it.
		public override bool isDamaged(Specialization specialization)
		{
			if(mConditionIndicator.isValidValue())
			{
				return mConditionIndicator.getLevel() != IndicatorLevel.Optimal
					&& (specialization == TypeList<Specialization, SpecializationList>.find<Engineer>()
					    || specialization == TypeList<Specialization, SpecializationList>.find<Constructor>());
			}
			return false;
		}

		// info about indicators, power, water, and grid.
		public override string getDescription()
		{
			string description = base.getDescription();
			// The extra grid, power and enabled lines appear only when the debug manager enables
			// them.
			if(Singleton<DebugManager>.getInstance().showExtraDescriptionInfo())
			{
				if(mGrid != null)
				{
					description = description + "Grid: " + mGrid.getDescription() + "\n";
				}
				description = description + "Power: " + mPower + "\n";
				description = description + "Enabled: " + mEnabled + "\n";
			}
			return description;
		}

		public override bool isLockable(out bool buttonLock)
		{
			if(getLocation() == Location.Interior)
			{
				// buttonLock is true when the button would lock, meaning the construction is
				// currently unlocked.
				buttonLock = !mLocked;
				return true;
			}
			buttonLock = false;
			return false;
		}

		public bool isLocked()
		{
			return mLocked;
		}

		// if the module is built, add a message and update everything.
		public virtual void onMeteorImpact()
		{
			if(isBuilt())
			{
				Singleton<MessageLog>.getInstance().addMessage(new Message(StringList.get("message_meteor_hit", getName()),
				                                                           ResourceList.StaticIcons.Meteor, this));
				// Zero condition makes the construction extremely damaged, which stops it
				// operating and starts oxygen leaking.
				mConditionIndicator.setValue(0.0f);
				if(getLocation() == Location.Interior)
				{
					setLocked(true);
				}
				// The grid is rebuilt without this construction's contribution. Unbuilt
				// constructions ignore impacts entirely.
				resetGrid();
				if(mObjectTranslucent != null)
				{
					mObjectTranslucent.SetActive(false);
				}
				Character.onMeteorImpact(this);
			}
		}

		public override bool repair(float amount)
		{
			bool wasRepaired = mConditionIndicator.increase(amount);
			if(!mConditionIndicator.isExtremelyLow())
			{
				// Every repair that leaves condition above extremely low resets all grids, so a
				// wrecked construction rejoins the network.
				resetGrid();
				if(isTopOn() || getLocation() == Location.Exterior)
				{
					// The dome reappears only when the top is visible or the construction is
					// exterior.
					if(mObjectTranslucent != null && !mObjectTranslucent.activeSelf)
					{
						mObjectTranslucent.SetActive(true);
					}
				}
			}
			return wasRepaired;
		}

		public virtual List<Vector2> getResourcePositions()
		{
			return null;
		}

		// by name...
		public Transform getPoint(string name)
		{
			// Only direct children of the model are searched. A missing point logs a warning and
			// returns null.
			foreach(Transform child in mModel.transform)
			{
				if(child.name == name)
				{
					return child;
				}
			}
			Debug.LogWarning("Could not find point " + name + " in " + mObject.name);
			return null;
		}

		public int calculateTotalOxygenGeneration()
		{
			int generation = 0;
			// Reads the static registry, so the result is the same whichever construction it is
			// called on.
			for(int count = mConstructions.Count, i = 0; i < count; ++i)
			{
				Construction construction = mConstructions[i];
				generation += construction.getOxygenGeneration();
			}
			return generation;
		}

		public bool selectionCast(Ray ray, out float distance)
		{
			// Always reports a miss at infinite distance. Picking on this type goes through
			// componentSelectionCast.
			distance = float.PositiveInfinity;
			return false;
		}

		// finds the nearest component hit by the ray, when the top is not rendered.
		public ConstructionComponent componentSelectionCast(Ray ray, out float distance)
		{
			// Components can only be picked while the top is hidden. Otherwise this returns null
			// at infinite distance.
			if(!isTopOn())
			{
				int mComponentCount = mComponents.Count;
				float closestDistance = float.PositiveInfinity;
				ConstructionComponent selectedComponent = null;
				for(int j = 0; j < mComponentCount; j++)
				{
					float componentDistance = float.PositiveInfinity;
					if(mComponents[j].selectionCast(ray, out componentDistance) && componentDistance < closestDistance)
					{
						closestDistance = componentDistance;
						selectedComponent = mComponents[j];
					}
				}
				distance = closestDistance;
				return selectedComponent;
			}
			distance = float.PositiveInfinity;
			return null;
		}

		public override bool isAwaitingBuilder()
		{
			// Building also waits while going outside is not allowed.
			return base.isAwaitingBuilder() && Singleton<SecurityManager>.getInstance().isGoingOutsideAllowed();
		}

		public static void destroyAll()
		{
			for(int count = mConstructions.Count, i = 0; i < count; ++i)
			{
				Construction construction = mConstructions[i];
				// end is used instead of destroy, so the list is not changed during the loop. It
				// is cleared afterwards.
				construction.end();
			}
			mConstructionDictionary.Clear();
			mModuleTypes.Clear();
			mConstructions.Clear();
			Module.clear();
		}

		public static void updateAll(float timeStep, int frameIndex)
		{
			// The cached count means constructions registered during this call are neither updated
			// nor ticked until the next call.
			int count = mConstructions.Count;
			for(int i = 0; i < count; ++i)
			{
				Construction construction = mConstructions[i];
				construction.update(timeStep, frameIndex);
			}
			// Ticks happen only on matching frames, so their time step is scaled by
			// TimeSlicingFrames to cover the skipped frames.
			float initiativeTimeStep = timeStep * Definitions.TimeSlicingFrames;
			for(int j = 0; j < count; ++j)
			{
				Construction construction = mConstructions[j];
				// each construction ticks once every 64 frames, spread by id
				if((construction.getId() & Definitions.TimeSlicingMask) == frameIndex)
				{
					construction.tick(initiativeTimeStep);
				}
			}
		}

		// by gameobject...
		public static Construction find(GameObject gameObject)
		{
			if(mConstructionDictionary.ContainsKey(gameObject))
			{
				return mConstructionDictionary[gameObject];
			}
			return null;
		}

		public static void setRenderTops(bool renderTops, bool force = false)
		{
			for(int constructionCount = mConstructions.Count, i = 0; i < constructionCount; ++i)
			{
				Construction construction = mConstructions[i];
				construction.setRenderTop(renderTops);
				if(force)
				{
					// Forcing passes a time step of 1, which finishes the fade at once.
					construction.updateTopRender(1.0f, true);
				}
			}
		}

		public static void resetGrid()
		{
			// Clears the Grid statics and unassigns every construction. Grids come back lazily
			// through update or endDeserializing.
			Grid.clear();
			for(int count = mConstructions.Count, i = 0; i < count; ++i)
			{
				Construction construction = mConstructions[i];
				construction.setGrid(null);
			}
		}

		public static void calculateGrid()
		{
			for(int count = mConstructions.Count, i = 0; i < count; ++i)
			{
				Construction construction = mConstructions[i];
				// Built constructions without a built link get no grid, and update retries them
				// every frame. Constructions that already have a grid, including any given one
				// earlier in this pass, are skipped.
				if(construction.isBuilt() && construction.getGrid() == null && construction.anyBuiltLinks())
				{
					Grid grid = new Grid();
					grid.calculate(construction);
					construction.updateWarnings();
				}
			}
		}

		public bool anyBuiltLinks()
		{
			for(int linkCount = mLinks.Count, i = 0; i < linkCount; ++i)
			{
				if(mLinks[i].isBuilt())
				{
					return true;
				}
			}
			return false;
		}

		public Construction getBuiltLink()
		{
			for(int linkCount = mLinks.Count, i = 0; i < linkCount; ++i)
			{
				if(mLinks[i].isBuilt())
				{
					return mLinks[i];
				}
			}
			return null;
		}

		public bool anyBuiltInteriorLinks()
		{
			for(int linkCount = mLinks.Count, i = 0; i < linkCount; ++i)
			{
				if(mLinks[i].isBuilt() && mLinks[i].getLocation() == Location.Interior)
				{
					return true;
				}
			}
			return false;
		}

		public static void serializeAll(XmlNode rootNode, string name)
		{
			XmlNode constructionNode = Serialization.createNode(rootNode, name);
			for(int count = mConstructions.Count, i = 0; i < count; ++i)
			{
				Construction construction = mConstructions[i];
				// Destroyed constructions and Reserved ones are not saved.
				if(!construction.isDestroyed() && construction.mState != BuildableState.Reserved)
				{
					construction.serialize(constructionNode, "construction");
				}
			}
		}

		public static void startDeserializing(XmlNode node)
		{
			mXmlNode = node;
			mLoader = new Loader();
			// Modules are loaded before connections, because connections resolve their ends by id
			// through find(int).
			mLoader.addStage(new Loader.Stage(deserializeModules));
			mLoader.addStage(new Loader.Stage(deserializeConnections));
			mLoader.addStage(new Loader.Stage(endDeserializing));
		}

		public static bool deserialize()
		{
			// Runs the loader's next stage, so startDeserializing must have been called first.
			return mLoader.runStage();
		}

		private static bool deserializeModules()
		{
			foreach(XmlNode constructionNode in mXmlNode.ChildNodes)
			{
				if(constructionNode.Name == "construction")
				{
					string className = Serialization.deserializeType(constructionNode);
					// Only Module entries are created in this stage. Connection entries wait for
					// the next stage.
					if(className == typeof(Module).Name)
					{
						Module.create(constructionNode);
					}
				}
			}
			return true;
		}

		private static bool deserializeConnections()
		{
			foreach(XmlNode constructionNode in mXmlNode.ChildNodes)
			{
				if(constructionNode.Name == "construction")
				{
					string className = Serialization.deserializeType(constructionNode);
					if(className == typeof(Connection).Name)
					{
						List<Construction> links = deserializeLinks(constructionNode);
						// An end that is not a module is logged before the cast.
						if(!(links[0] is Module))
						{
							Debug.LogError("Link is not module: " + links[0].getId());
						}
						if(!(links[1] is Module))
						{
							Debug.LogError("Link is not module: " + links[1].getId());
						}
						Connection.create((Module)links[0], (Module)links[1], constructionNode);
					}
				}
			}
			return true;
		}

		private static bool endDeserializing()
		{
			// Grids are built once every construction and link exists. Colours are then set
			// immediately, so loaded constructions do not ease in from their defaults.
			calculateGrid();
			for(int count = mConstructions.Count, i = 0; i < count; ++i)
			{
				mConstructions[i].setColor(mConstructions[i].calculateColor(), true);
			}
			mXmlNode = null;
			return true;
		}

		public static List<Construction> deserializeLinks(XmlNode constructionNode)
		{
			List<Construction> list = new List<Construction>();
			foreach(int linkId in Serialization.deserializeIntList(constructionNode["links"], "id"))
			{
				// An id that matches no construction adds null to the list.
				list.Add(find(linkId));
			}
			return list;
		}

		public static Construction find(int id)
		{
			// A linear scan that returns the first construction with the id, or null.
			for(int count = mConstructions.Count, i = 0; i < count; ++i)
			{
				Construction construction = mConstructions[i];
				if(construction.getId() == id)
				{
					return construction;
				}
			}
			return null;
		}

		public static Construction findConstructionAwaitingMaterials(Character character, ResourceType resourceType)
		{
			// Searching is delegated to SearchUtil over the registry, with the result cast back to
			// Construction.
			return (Construction)SearchUtil.findAwaitingMaterials(mConstructions, character, resourceType);
		}

		public static void findConstructionAwaitingMaterials(Character character, SortedList<float, Buildable> sortedList)
		{
			SearchUtil.findAwaitingMaterials(mConstructions, character, sortedList);
		}

		public static Construction find(Vector3 position, BuildableState state, int maxTargets)
		{
			return (Construction)SearchUtil.find(mConstructions, position, state, maxTargets);
		}

		public static Construction findAwaitingBuilder(Character character)
		{
			return (Construction)SearchUtil.findAwaitingBuilder(mConstructions, character);
		}

		public static void setAllLightsEnabled(bool enabled)
		{
			for(int count = mConstructions.Count, i = 0; i < count; ++i)
			{
				Construction construction = mConstructions[i];
				// Only the flag changes. updateLight applies it over the next frames.
				construction.setLightEnabled(enabled);
			}
		}

		// update all animations with the time scale change.
		public static void onTimeScaleChanged(float timeScale, bool paused)
		{
			for(int count = mConstructions.Count, i = 0; i < count; ++i)
			{
				Construction construction = mConstructions[i];
				if(construction.mCurrentAnimationState != null)
				{
					construction.mCurrentAnimationState.speed = construction.getAnimationSpeed();
				}
			}
		}

		// Tints the translucent parts (the domes) of all constructions.
		public static void setAllTints(Color tint)
		{
			for(int count = mConstructions.Count, i = 0; i < count; ++i)
			{
				Construction construction = mConstructions[i];
				if(construction.mObjectTranslucent != null)
				{
					// Only constructions with a translucent part are tinted.
					construction.mObjectTranslucent.setColorPropertyRecursive(ShaderProperty.Tint, tint);
				}
			}
		}

		// count the interior constructions.
		public static int getInteriorConstructionCount()
		{
			int count = 0;
			for(int i = 0; i < mConstructions.Count; ++i)
			{
				if(mConstructions[i].getLocation() == Location.Interior)
				{
					++count;
				}
			}
			return count;
		}

		// after loading a savegame, update all the warnings.
		public static void onPostLoad()
		{
			for(int count = mConstructions.Count, i = 0; i < count; ++i)
			{
				Construction construction = mConstructions[i];
				// Refreshes signs and colours once loading has finished.
				construction.updateWarnings();
			}
		}

		public static Construction getFirst()
		{
			if(mConstructions.Count > 0)
			{
				return mConstructions[0];
			}
			return null;
		}

		// average position of all constructions.
		public static Vector3 getAveragePosition()
		{
			Vector3 position = Vector3.zero;
			for(int i = 0; i < mConstructions.Count; ++i)
			{
				position = position + mConstructions[i].getPosition();
			}
			// With no constructions, a zero vector is divided by 0, which gives NaN components.
			return position / (float)mConstructions.Count;
		}

		public static int getCount()
		{
			return mConstructions.Count;
		}

		// check whether all constructions are built.
		public static bool allBuilt()
		{
			// Returns true when there are no constructions.
			for(int i = 0; i < mConstructions.Count; ++i)
			{
				if(!mConstructions[i].isBuilt())
				{
					return false;
				}
			}
			return true;
		}

		// first built interior, non-growing construction that is not surveyed.
		public static Construction findUnsurveyed()
		{
			for(int count = mConstructions.Count, i = 0; i < count; ++i)
			{
				Construction construction = mConstructions[i];
				// Growing modules are excluded from surveying.
				if(construction.isBuilt() && construction.getLocation() == Location.Interior && !construction.isSurveyed() && !construction.hasFlag(ModuleType.FlagGrowing))
				{
					return mConstructions[i];
				}
			}
			return null;
		}

		// nearest construction to the given position.
		public static Construction findNearestConstruction(Vector3 position)
		{
			Construction found = null;
			float distanceSquared = float.PositiveInfinity;
			// Compares squared distances. Returns null when there are no constructions.
			for(int count = mConstructions.Count, i = 0; i < count; ++i)
			{
				Construction construction = mConstructions[i];
				float sqrMagnitude = (construction.getPosition() - position).sqrMagnitude;
				if(sqrMagnitude < distanceSquared)
				{
					found = construction;
					distanceSquared = sqrMagnitude;
				}
			}
			return found;
		}

		// nearest damaged construction, preferring high priority and badly damaged ones.
		public static Construction findDamaged(Character character, Specialization specialization)
		{
			float minMagnitude = float.MaxValue;
			Construction found = null;
			for(int i = 0; i < mConstructions.Count; ++i)
			{
				Construction construction = mConstructions[i];
				if(construction.isDamaged(specialization) && construction.isBuilt() && construction.anyBuiltLinks())
				{
					// Constructions that already have potential users for this character are
					// skipped.
					if(construction.getPotentialUserCount(character) == 0)
					{
						float magnitude = (construction.getPosition() - character.getPosition()).magnitude;
						if(construction.isHighPriority())
						{
							// Priority lowers the effective distance. For example, an extremely
							// damaged construction 150 away scores −50 and beats an ordinary
							// damaged one 30 away.
							magnitude -= GameplayConstants.HighPriorityDistanceOffset;
						}

						if(construction.mConditionIndicator.isExtremelyLow())
						{
							magnitude -= 200.0f;
						}
						else if(construction.mConditionIndicator.isVeryLow())
						{
							magnitude -= 100.0f;
						}
						if(magnitude < minMagnitude)
						{
							minMagnitude = magnitude;
							found = construction;
						}
					}
				}
			}
			return found;
		}

		// nearest extremely damaged interior construction.
		public static Construction findExtremelyDamagedInterior(Character character)
		{
			float minMagnitude = float.MaxValue;
			Construction found = null;
			for(int i = 0; i < mConstructions.Count; ++i)
			{
				Construction construction = mConstructions[i];
				if(construction.isExtremelyDamaged() && construction.isBuilt() && construction.getLocation() == Location.Interior && construction.anyBuiltLinks())
				{
					// Constructions that already have potential users for this character are
					// skipped, and the nearest remaining one wins.
					if(construction.getPotentialUserCount(character) == 0)
					{
						float magnitude = (construction.getPosition() - character.getPosition()).magnitude;
						if(magnitude < minMagnitude)
						{
							minMagnitude = magnitude;
							found = construction;
						}
					}
				}
			}
			return found;
		}

		// for debug options presumably.
		public void debugDamage(float amount)
		{
			// Lowers condition directly, without the grid reset or dome changes that repair and
			// onMeteorImpact make.
			mConditionIndicator.decrease(amount);
		}

		public static void setOnBuiltCallback(GuiDefinitions.Callback callback)
		{
			// Stored for every construction. onBuilt calls it with the finished construction.
			mOnBuiltCallback = callback;
		}
	}
}
