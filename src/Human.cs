/*
 * Models a human character with six need indicators (health, morale, nutrition, hydration, sleep
 * and oxygen), a gender and appearance, an optional medical condition, owned components and, for
 * visitors, an owned ship. Each tick, needs decay, oxygen is exchanged with the current
 * construction, updateConciousness knocks the human out or kills them, and updateHealth heals,
 * advances the condition and spreads contagion. update adds damage from sandstorms and solar
 * flares. setCondition, initCondition and clearCondition keep a condition's description item and
 * warning sign in step, and postInit rebuilds them after a load. Static helpers scan the shared
 * character lists for the nearest humans, for intruders and for radius effects.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	/// <summary>
	/// Adds per-human state on top of the indicators, interactions and static character lists that
	/// Character provides.
	/// </summary>
	public abstract class Human : Character
	{
		public enum Gender
		{
			Male = 0,
			Female,
			Unknown
		}

		/// <summary>
		/// Null when healthy. Whenever it changes, its description item and sign must be added or
		/// removed alongside it.
		/// </summary>
		private Condition mCondition;
		/// <summary>
		/// Holds the item from the latest addOwned call; removeOwned takes that same item out and
		/// sets this field to null.
		/// </summary>
		private DescriptionItem mOwnedComponentDescriptionItem;
		/// <summary>
		/// May still point at a destroyed ship until updateOwnedShip replaces it for visitors.
		/// </summary>
		private VisitorShip mOwnedShip;

		/// <summary>
		/// Created lazily by addOwned, so it stays null for humans who never owned anything, and
		/// every reader checks for null.
		/// </summary>
		private List<ConstructionComponent> mOwnedComponents;
		private Gender mGender;
		private bool mDoctor;

		/// <summary>
		/// Seconds since clearTimeSinceRageDecision last reset it; tick increases it.
		/// </summary>
		private float mTimeSinceRageDecision;

		/// <summary>
		/// Counts basic meals in a row since the last balanced meal or the last malnutrition
		/// trigger.
		/// </summary>
		private int mBasicMealCount;

		/// <summary>
		/// The head index picks the model; the skin and hair indices point into the ethnic
		/// parameter arrays for that head.
		/// </summary>
		private int mHeadIndex;
		private int mSkinColorIndex;
		private int mHairColorIndex;

		/// <summary>
		/// Seconds left during which this human cannot pass its condition on. tick counts it down
		/// and stops it at zero.
		/// </summary>
		private float mInmunityToContagionTime;

		/// <summary>
		/// Each indicator gets four level thresholds. Nutrition and hydration use lower thresholds
		/// than health, morale and sleep, and oxygen uses the lowest.
		/// </summary>
		public Human()
		{
			var healthIndicator = new Indicator(StringList.get("health"), ResourceList.StaticIcons.Health,
				IndicatorType.Normal, 1.0f, 1.0f, SignType.Health);
			healthIndicator.setLevels(0.1f, 0.5f, 0.7f, 0.8f);
			healthIndicator.setOrientation(IndicatorOrientation.Vertical);
			mIndicators[0] = healthIndicator;

			var moraleIndicator = new Indicator(StringList.get("morale"), ResourceList.StaticIcons.Morale,
				IndicatorType.Normal, 1.0f, 1.0f, SignType.Morale);
			moraleIndicator.setLevels(0.1f, 0.5f, 0.7f, 0.8f);
			moraleIndicator.setOrientation(IndicatorOrientation.Vertical);
			mIndicators[(int)CharacterIndicator.Morale] = moraleIndicator;

			var nutritionIndicator = new Indicator(StringList.get("nutrition"), ResourceList.StaticIcons.Food,
				IndicatorType.Normal, 1.0f, 1.0f, SignType.Food);
			nutritionIndicator.setLevels(0.1f, 0.4f, 0.6f, 0.7f);
			nutritionIndicator.setOrientation(IndicatorOrientation.Vertical);
			mIndicators[(int)CharacterIndicator.Nutrition] = nutritionIndicator;

			var hydrationIndicator = new Indicator(StringList.get("hydration"), ResourceList.StaticIcons.Water,
				IndicatorType.Normal, 1.0f, 1.0f, SignType.Water);
			hydrationIndicator.setLevels(0.1f, 0.4f, 0.6f, 0.7f);
			hydrationIndicator.setOrientation(IndicatorOrientation.Vertical);
			mIndicators[(int)CharacterIndicator.Hydration] = hydrationIndicator;

			var sleepIndicator = new Indicator(StringList.get("sleep"), ResourceList.StaticIcons.Sleep,
				IndicatorType.Normal, 1.0f, 1.0f, SignType.Sleep);
			sleepIndicator.setLevels(0.1f, 0.5f, 0.7f, 0.8f);
			sleepIndicator.setOrientation(IndicatorOrientation.Vertical);
			mIndicators[(int)CharacterIndicator.Sleep] = sleepIndicator;

			var oxygenIndicator = new Indicator(StringList.get("oxygen"), ResourceList.StaticIcons.Oxygen,
				IndicatorType.Normal, 1.0f, 1.0f, SignType.Oxygen);
			oxygenIndicator.setLevels(0.1f, 0.3f, 0.4f, 0.5f);
			oxygenIndicator.setOrientation(IndicatorOrientation.Vertical);
			mIndicators[(int)CharacterIndicator.Oxygen] = oxygenIndicator;
		}

		/// <summary>
		/// Dying or sleeping humans lie down, so the height drops from 1.75 to 0.5.
		/// </summary>
		public override float getHeight()
		{
			if (mCurrentAnimation != null)
			{
				if (mCurrentAnimation.getAnimationType() == CharacterAnimationType.Die ||
				    mCurrentAnimation.getAnimationType() == CharacterAnimationType.Sleep)
				{
					return 0.5f;
				}
			}

			return 1.75f;
		}

		/// <summary>
		/// Randomizes gender, the doctor flag, the name and appearance after the base init. The
		/// integer Random.Range excludes its maximum, so a roll of 0..4 above 1 (2, 3 or 4) gives
		/// male three times in five and female two times in five.
		/// </summary>
		protected override void init(Specialization specialization, Vector3 position, Location location)
		{
			base.init(specialization, position, location);

			mGender = (Gender) (Random.Range(0, 5) > 1 ? Gender.Male : Gender.Female);
			mSpecialization = specialization;

			// Workers are never doctors. Other specializations become doctors one time in four,
			// when the 0..3 roll is 0. The flag is set before the name is generated because the
			// generator takes it.
			if (mSpecialization != TypeList<Specialization, SpecializationList>.find<Worker>())
			{
				mDoctor = Random.Range(0, 4) == 0;
			}

			mName = NameGenerator.getInstance().generate(mGender, mDoctor);

			mHeadIndex = Random.Range(0, specialization.getHeadCount(mGender));

			// Without ethnic parameters, the skin and hair indices stay at zero.
			EthnicParameters ethnicParameters = mSpecialization.getEthnicParameters(mGender, mHeadIndex);
			if (ethnicParameters != null)
			{
				mSkinColorIndex = Random.Range(0, ethnicParameters.SkinColors.Length);
				mHairColorIndex = Random.Range(0, ethnicParameters.HairColors.Length);
			}
		}

		/// <summary>
		/// A condition loaded by deserialize has no description item or sign yet, so initCondition
		/// adds them once the base post-init has run.
		/// </summary>
		protected override void postInit()
		{
			base.postInit();

			if (mCondition != null)
			{
				initCondition();
			}
		}

		/// <summary>
		/// Releases ownership on each owned component and tells the owned ship that this visitor
		/// has returned, so neither keeps a reference to this human.
		/// </summary>
		public override void destroy()
		{
			base.destroy();

			if (mOwnedComponents != null)
			{
				foreach (ConstructionComponent component in mOwnedComponents)
				{
					component.removeOwner(this);
				}
			}

			if (mOwnedShip != null)
			{
				mOwnedShip.onVisitorReturned(this);
			}
		}

		public override string getSubtitle()
		{
			return mSpecialization.getName(mGender);
		}

		/// <summary>
		/// The base call appends this character's node, so parent.LastChild is that node and every
		/// field below must be written after the base call.
		/// </summary>
		protected override void serialize(XmlNode parent, string name)
		{
			base.serialize(parent, name);

			XmlNode node = parent.LastChild;

			Serialization.serializeInt(node, "gender", (int) mGender);
			Serialization.serializeInt(node, "basic-meal-count", mBasicMealCount);
			Serialization.serializeInt(node, "head-index", mHeadIndex);
			Serialization.serializeInt(node, "skin-color-index", mSkinColorIndex);
			Serialization.serializeInt(node, "hair-color-index", mHairColorIndex);
			Serialization.serializeBool(node, "doctor", mDoctor);
			Serialization.serializeFloat(node, "inmunity-to-contagion-time", mInmunityToContagionTime);

			// Written only when a ship is set; deserialize reads a missing node as no ship.
			if (mOwnedShip != null)
			{
				Serialization.serializeInt(node, "owned-ship-id", mOwnedShip.getId());
			}

			if (mCondition != null)
			{
				mCondition.serialize(node, "condition");
			}

			Serialization.serializeString(node, "specialization", mSpecialization.GetType().Name);
		}

		/// <summary>
		/// Reads back what serialize wrote. A ship id that no longer resolves leaves mOwnedShip
		/// null and logs a warning; for visitors, updateOwnedShip then assigns another ship. The
		/// condition is recreated here but only registered in postInit.
		/// </summary>
		protected override void deserialize(XmlNode node)
		{
			base.deserialize(node);

			mGender = (Gender) Serialization.deserializeInt(node["gender"]);
			mBasicMealCount = Serialization.deserializeInt(node["basic-meal-count"]);
			mHeadIndex = Serialization.deserializeInt(node["head-index"]);
			mSkinColorIndex = Serialization.deserializeInt(node["skin-color-index"]);
			mHairColorIndex = Serialization.deserializeInt(node["hair-color-index"]);
			mInmunityToContagionTime = Serialization.deserializeFloat(node["inmunity-to-contagion-time"]);
			mDoctor = Serialization.deserializeBool(node["doctor"]);

			XmlNode ownedShipIdNode = node["owned-ship-id"];
			if (ownedShipIdNode != null)
			{
				int id = Serialization.deserializeInt(ownedShipIdNode);
				mOwnedShip = (VisitorShip) Ship.find(id);
				if (mOwnedShip == null)
				{
					Debug.LogWarning("No owned ship found for " + getName() + ": " + id);
				}
			}

			XmlNode conditionNode = node["condition"];
			if (conditionNode != null)
			{
				mCondition = Condition.create(conditionNode);
			}
		}

		/// <summary>
		/// The current construction loses oxygen in proportion to the time step. Unprotected humans
		/// lose health during a sandstorm, scaled by its intensity.
		/// </summary>
		public override void update(float timeStep)
		{
			base.update(timeStep);

			if (mCurrentConstruction != null)
			{
				mCurrentConstruction.decreaseOxygen(GameplayConstants.HumanOxygenConsumption * timeStep);
			}

			SandstormManager sandstormManager = Singleton<SandstormManager>.getInstance();
			if (sandstormManager.isSandstormInprogress() && !isProtected())
			{
				// Example: a time step of 1, a decay time T and intensity 0.5 take 0.5/T of
				// health.
				float amount = timeStep / GameplayConstants.SandstormHealthDecayTime;
				amount *= sandstormManager.getIntensity();
				decayIndicator(CharacterIndicator.Health, amount);
			}

			SolarFlareManager solarFlareManager = Singleton<SolarFlareManager>.getInstance();
			// Solar flares only cause problems after some intensity is reached
			if (solarFlareManager.isSolarFlareInprogress() && solarFlareManager.getIntensity() > 0.5f &&
			    !isProtected())
			{
				// While health is above the low level, a strong flare only drains it. Once health
				// is low, radiation poisoning is set, but not set again if already present,
				// because setCondition would recreate the condition from scratch.
				if (isIndicatorLow(CharacterIndicator.Health))
				{
					Condition currentCondition = getCondition();
					ConditionType radiationPoisoning = TypeList<ConditionType, ConditionTypeList>.find<ConditionRadiation>();
					if (currentCondition == null || currentCondition.getConditionType() != radiationPoisoning)
					{
						setCondition(radiationPoisoning);
					}
				}
				else
				{
					decayIndicator(CharacterIndicator.Health, timeStep / GameplayConstants.SolarFlareHealthDecayTime);
				}
			}
		}

		/// <summary>
		/// Tick order matters: updateConciousness reads the oxygen, nutrition, hydration and health
		/// values changed above, and updateHealth runs after any knock-out or death.
		/// </summary>
		public override void tick(float timeStep)
		{
			base.tick(timeStep);

			mTimeSinceRageDecision += timeStep;

			ConstructionComponent targetComponent = getTargetComponent();

			// Hydration, nutrition and sleep decay except while the first interaction restores
			// status, so that decay does not offset the restoring interaction.
			if (mState != State.Interacting || !mInteractions[0].isRestoreStatusInteraction())
			{
				updateIndicator(getIndicator(CharacterIndicator.Hydration), timeStep / GameplayConstants.HydrationDecayTime, SignType.Water);
				updateIndicator(getIndicator(CharacterIndicator.Nutrition), timeStep / GameplayConstants.NutritionDecayTime, SignType.Food);
				updateIndicator(getIndicator(CharacterIndicator.Sleep), timeStep / GameplayConstants.SleepDecayTime, SignType.Sleep);
			}

			// Working at a component that gives no morale recovery costs morale, and so does
			// walking while loaded.
			if (mState == State.Interacting && targetComponent != null &&
			    targetComponent.getComponentType().getStatusRecoveryTime(CharacterIndicator.Morale) <= 0.0f)
			{
				decayMorale(timeStep / GameplayConstants.WorkMoraleDecayTime);
			}

			if (isLoaded() && mState == State.Walking)
			{
				decayMorale(timeStep / GameplayConstants.CarryMoraleDecayTime);
			}

			Indicator oxygenIndicator = getIndicator(CharacterIndicator.Oxygen);

			// An invalid oxygen value is reset to full before oxygen is updated.
			if (!oxygenIndicator.isValidValue())
			{
				oxygenIndicator.setValue(1.0f);
			}

			// Outside, oxygen drains only while no interaction is running.
			if (mLocation == Location.Exterior)
			{
				if (!anyInteractions())
				{
					updateIndicator(oxygenIndicator, timeStep / GameplayConstants.HumanOxygenExteriorDecayTime, SignType.Oxygen);
				}
			}
			else // Inside
			{
				// Inside, oxygen drains when the room's oxygen is extremely low and refills when
				// it is not low. Between those levels it stays the same, and with no current
				// construction nothing changes.
				if (mCurrentConstruction != null)
				{
					if (mCurrentConstruction.getOxygenIndicator().isExtremelyLow())
					{
						updateIndicator(oxygenIndicator, timeStep / GameplayConstants.HumanOxygenInteriorDecayTime, SignType.Oxygen);
					}

					if (!mCurrentConstruction.getOxygenIndicator().isLow())
					{
						getIndicator(CharacterIndicator.Oxygen).increase(timeStep / GameplayConstants.HumanOxygenInteriorRestoreTime);
					}

					updateSign(getIndicator(CharacterIndicator.Oxygen), SignType.Oxygen);
				}
			}

			updateSign(getIndicator(CharacterIndicator.Health), SignType.Health);
			updateConciousness(timeStep);
			updateHealth(timeStep);

			// Example: 0.5 seconds of immunity left with a step of 1.0 goes to -0.5 and is clamped
			// to 0.
			if (mInmunityToContagionTime > 0.0f)
			{
				mInmunityToContagionTime -= timeStep;
				if (mInmunityToContagionTime < 0.0f)
				{
					mInmunityToContagionTime = 0.0f;
				}
			}

			updateOwnedShip();
		}

		protected override List<string> getAnimationNames(CharacterAnimationType animationType)
		{
			return mSpecialization.getAnimationNames(animationType, mLocation, mGender);
		}

		/// <summary>
		/// The multiplier grows linearly with the number of entries in the shared character list.
		/// With 0 characters it is 0.5, with 100 it is Lerp(0.5, 2, 0.5) = 1.25, and from 200 on it
		/// is clamped at 2.0.
		/// </summary>
		private void decayMorale(float amount)
		{
			// The highter the number of colonists, the faster morale decays
			float multiplier = Mathf.Lerp(0.5f, 2.0f, Mathf.Clamp01(Character.mCharacters.Count * 0.005f));
			updateIndicator(getIndicator(CharacterIndicator.Morale), amount * multiplier, SignType.Morale);
		}

		/// <summary>
		/// Heals when there is no condition, or when the condition recovers by itself and health is
		/// at least VeryLow. Healing pauses outside during a sandstorm and stops at the maximum.
		/// Otherwise the condition advances and is cleared once its update returns true.
		/// </summary>
		private void updateHealth(float timeStep)
		{
			Indicator healthIndicator = getIndicator(CharacterIndicator.Health);

			if (mCondition == null || (mCondition.hasFlag(ConditionType.FlagRecoverWhenHealthy) &&
			                           healthIndicator.getLevel() >= IndicatorLevel.VeryLow))
			{
				if (mLocation == Location.Interior ||
				    !Singleton<SandstormManager>.getInstance().isSandstormInprogress())
				{
					if (!healthIndicator.isMaxedOut())
					{
						healthIndicator.increase(timeStep / GameplayConstants.HealthRecoverTime);
					}
				}
			}
			else
			{
				if (mCondition.update(timeStep))
				{
					clearCondition();
				}
				else
				{
					ConditionType conditionType = mCondition.getConditionType();

					// Diseases shouldn't make people sick while in rescue pods or in bayes etc.
					if (!isBeingRestored())
					{
						// Decay adds a slow pull of 0.005 per time unit while health is above the
						// condition's cap to the condition's own rate. Example: a step of 1,
						// health above the cap and a decay time of 100 give 0.005 + 0.01 = 0.015,
						// or 0.01125 in a sick bay bed.
						float decayTime = 0.0f;
						if (getIndicator(CharacterIndicator.Health).getValue() > conditionType.getHealthCap())
						{
							decayTime += timeStep * 0.005f;
						}

						if (conditionType.getHealthDecayTime() > 0.0f)
						{
							decayTime += timeStep / conditionType.getHealthDecayTime();
						}
                        
						if (isInSickBaybed())
						{
							decayTime *= 0.75f;
						}
                        
						if (decayTime > 0.0f)
						{
							decayIndicator(CharacterIndicator.Health, decayTime);
						}
					}

					// Contagion is tried once the contagion time passes ContagionPeriod, and the
					// timer restarts whether or not the condition spreads. A success infects only
					// the nearest living human within range and makes this human immune for 3600
					// time units.
					if (mInmunityToContagionTime <= 0.0f && conditionType.hasFlag(ConditionType.FlagContagious) &&
					    mCondition.getContagionTime() > GameplayConstants.ContagionPeriod)
					{
						mCondition.resetContagionTime();

						// 1/3 chance for propagation every 30 seconds
						if (Random.Range(0, 3) == 0)
						{
							Human target = findNearest(this);
							if (target != null && (target.getPosition() - getPosition()).sqrMagnitude < GameplayConstants.SqrContagionDistance)
							{
								target.setCondition(conditionType);
								mInmunityToContagionTime = 3600.0f;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// True when any current interaction is with a healing component; updateHealth then cuts
		/// condition damage by a quarter.
		/// </summary>
		private bool isInSickBaybed()
		{
			if (mInteractions != null)
			{
				for (var i = 0; i < mInteractions.Count; i++)
				{
					var component = mInteractions[i].getSelectable() as ConstructionComponent;
					if (component != null && component.getComponentType().hasFlag(ComponentType.FlagHeal))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Critical means that oxygen, nutrition, hydration or health is extremely low; sleep and
		/// morale never knock a human out. Humans lying in a sleeper or healing component are not
		/// knocked out. Knocked-out humans wake once nothing is critical, and while they stay
		/// critical their health falls until reaching the minimum kills them.
		/// </summary>
		private void updateConciousness(float timeStep)
		{
			bool criticStatus = isStatusExtremelyLow(CharacterIndicator.Oxygen) ||
			                    isStatusExtremelyLow(CharacterIndicator.Nutrition) ||
			                    isStatusExtremelyLow(CharacterIndicator.Hydration) ||
			                    isStatusExtremelyLow(CharacterIndicator.Health);

			if (criticStatus && mState != State.Ko && mState != State.Dead && !isLayingDown())
			{
				setKo();
			}
            
			if (mState == State.Ko && !criticStatus)
			{
				setIdle();
			}
            
			if (mState == State.Ko)
			{
				if (criticStatus)
				{
					getIndicator(CharacterIndicator.Health).decrease(timeStep / GameplayConstants.HealthKoDecayTime);
				}
			}
            
			if (getIndicator(CharacterIndicator.Health).isMin() && !isDead())
			{
				setDead();
			}
		}

		/// <summary>
		/// A visitor without a live ship takes the first VisitorShip found and registers as pending
		/// on it. If no ship exists, it tries again on the next tick.
		/// </summary>
		private void updateOwnedShip()
		{
			// Visitors try to have a ship at all times
			if (mSpecialization == SpecializationList.VisitorInstance)
			{
				// Original ship may have been destroyed, we need to assign another ship
				if (mOwnedShip == null || mOwnedShip.isDestroyed())
				{
					mOwnedShip = Ship.getFirstOfType<VisitorShip>();
					if (mOwnedShip != null)
					{
						Debug.Log("Reassigning ship of: " + getName());
						mOwnedShip.addPendingVisitor();
					}
				}
			}
		}

		/// <summary>
		/// The death message comes from the first matching cause, in this order: intruder,
		/// starvation, dehydration, oxygen, condition; otherwise the generic text is used. A
		/// condition death keeps DeathGeneric as its condensed message but uses the condition's
		/// icon. Interactions are cleared before the base death handling, and nearby characters
		/// lose morale after it.
		/// </summary>
		protected override void setDead()
		{
			string description = StringList.get("message_colonist_died", getName());
			Texture2D icon = ResourceList.StaticIcons.Death;
			Message condensedMessage = Message.DeathGeneric;

			if (mSpecialization == SpecializationList.IntruderInstance)
			{
				description = StringList.get("message_intruder_killed", getName());
				condensedMessage = Message.IntrudersKilled;
			}
			else if (isStatusExtremelyLow(CharacterIndicator.Nutrition))
			{
				description = StringList.get("message_colonist_died_starvation", getName());
				condensedMessage = Message.DeathStarvation;
			}
			else if (isStatusExtremelyLow(CharacterIndicator.Hydration))
			{
				description = StringList.get("message_colonist_died_dehydration", getName());
				condensedMessage = Message.DeathDehydration;
			}
			else if (isStatusExtremelyLow(CharacterIndicator.Oxygen))
			{
				description = StringList.get("message_colonist_died_oxygen", getName());
				condensedMessage = Message.DeathOxygen;
			}
			else if (mCondition != null)
			{
				description = StringList.get("message_colonist_died_condition", getName(),
					mCondition.getConditionType().getName());
				icon = mCondition.getConditionType().getIcon();
			}
            
			var message = new Message(description, icon, this);
			message.setCondensedMessage(condensedMessage);
			Singleton<MessageLog>.getInstance().addMessage(message);

			if (mInteractions != null)
			{
				mInteractions.Clear();
			}

			base.setDead();

			decayMoraleRadius(getPosition(), GameplayConstants.DeathDecayMoraleRadius, GameplayConstants.DeathDecayMoraleAmount);
		}

		/// <summary>
		/// Plays the knock-out sound for the location and gender, then clears the queued animation
		/// and anchor point before the collapse animation starts.
		/// </summary>
		protected override void setKo()
		{
			base.setKo();

			if (mLocation == Location.Interior)
			{
				if (mGender == Gender.Male)
				{
					playSound(SoundList.getInstance().HumanInteriorMaleDeath);
				}
				else
				{
					playSound(SoundList.getInstance().HumanInteriorFemaleDeath);
				}
			}
			else // Exterior
			{
				if (mGender == Gender.Male)
				{
					playSound(SoundList.getInstance().HumanExteriorMaleDeath);
				}
				else
				{
					playSound(SoundList.getInstance().HumanExteriorFemaleDeath);
				}
			}
			mQueuedAnimation = null;
			mQueuedAnchorPoint = null;
			// Oxygen or hydration at or below ExtremelyLow plays the slow collapse, and anything
			// else plays the regular one. ClampForever holds the final pose.
			if (isIndicatorLessOrEqual(CharacterIndicator.Oxygen, IndicatorLevel.ExtremelyLow) ||
			    isIndicatorLessOrEqual(CharacterIndicator.Hydration, IndicatorLevel.ExtremelyLow))
			{
				playAnimation(new CharacterAnimation(CharacterAnimationType.DieSlow), WrapMode.ClampForever, CharacterAnimation.PlayMode.CrossFade);
			}
			else
			{
				playAnimation(new CharacterAnimation(CharacterAnimationType.Die), WrapMode.ClampForever, CharacterAnimation.PlayMode.CrossFade);
			}
		}

		/// <summary>
		/// Larger values get more severe colours: 0.6 gives the extremely-low colour, 0.4 very low,
		/// and 0.3 or less low.
		/// </summary>
		public Color getSignColor(float value)
		{
			if (value > 0.5f)
			{
				return GuiStyles.UiColorExtremelyLow;
			}
			else if (value > 0.3f)
			{
				return GuiStyles.UiColorVeryLow;
			}
			else
			{
				return GuiStyles.UiColorLow;
			}
		}

		/// <summary>
		/// Walking speed is scaled by 0.5 + 0.3·nutrition + 0.3·sleep, so full needs give 1.1 times
		/// and empty ones 0.5 times. Carrying a load and being outside each multiply by 0.75, so a
		/// loaded human outside with full needs moves at 1.1 × 0.5625 ≈ 0.62 times before any
		/// sandstorm slowdown.
		/// </summary>
		public override float getMaxSpeed()
		{
			float maxSpeed = GameplayConstants.HumanWalkingSpeed * (0.5f + getIndicator(CharacterIndicator.Nutrition).getValue() * 0.3f +
			                         getIndicator(CharacterIndicator.Sleep).getValue() * 0.3f);

			if (mLoadedResource != null)
			{
				maxSpeed *= 0.75f;
			}

			if (mLocation == Location.Exterior)
			{
				maxSpeed *= 0.75f;
			}

			// Sandstorm slowdown
			if (mLocation == Location.Exterior)
			{
				SandstormManager sandstormManager = Singleton<SandstormManager>.getInstance();
				if (sandstormManager.isSandstormInprogress())
				{
					// Intensity 0 leaves the speed unchanged, intensity 1 applies the full
					// SandstormSpeedFactor, and values in between interpolate.
					float multiplier = Mathf.Lerp(1.0f, GameplayConstants.SandstormSpeedFactor, sandstormManager.getIntensity());
					maxSpeed *= multiplier;
				}
			}

			return maxSpeed;
		}

		/// <summary>
		/// Female humans get the female icon, and male and Unknown get the default one.
		/// </summary>
		public override Texture2D getIcon()
		{
			if (mGender == Gender.Female)
			{
				return mSpecialization.getIconFemale();
			}

			return mSpecialization.getIcon();
		}

		/// <summary>
		/// Picks the model in priority order: a tracksuit for interactions that need one, then an
		/// uncovered head, then the interior model with the appearance indices, and otherwise the
		/// exterior model, which takes no appearance indices.
		/// </summary>
		public override void createModel()
		{
			GameObject model = null;
			if (anyInteractions() && getFirstInteraction().requiresTracksuit())
			{
				model = mSpecialization.createTracksuitModel(mGender, mHeadIndex, mSkinColorIndex, mHairColorIndex);
			}
			else if (anyInteractions() && getFirstInteraction().requiresUncoveredHead())
			{
				model = mSpecialization.createUncoveredModel(mGender, mHeadIndex, mSkinColorIndex, mHairColorIndex);
			}
			else if (mLocation == Location.Interior)
			{
				model = mSpecialization.createModel(mGender, mHeadIndex, mSkinColorIndex, mHairColorIndex);
			}
			else
			{
				model = mSpecialization.createModelExterior();
			}
			setModel(model);
		}

		/// <summary>
		/// Changing location rebuilds the model so that the interior or exterior variant matches.
		/// </summary>
		protected override void setLocation(Location location)
		{
			base.setLocation(location);

			createModel();
		}

		/// <summary>
		/// True for any owned component, whatever its type.
		/// </summary>
		public bool ownsBed()
		{
			return mOwnedComponents != null && mOwnedComponents.Count > 0;
		}

		/// <summary>
		/// Registers ownership on both sides and adds a description item naming the component; each
		/// call points mOwnedComponentDescriptionItem at the new item.
		/// </summary>
		public void addOwned(ConstructionComponent component)
		{
			if (mOwnedComponents == null)
			{
				mOwnedComponents = new List<ConstructionComponent>();
			}
			
			mOwnedComponents.Add(component);
			component.addOwner(this);

			mOwnedComponentDescriptionItem = new DescriptionItem(StringList.get("owns") + " " + component.getName(),
				component.getIcon());
			mDescriptionItems.add(mOwnedComponentDescriptionItem);
		}

		/// <summary>
		/// Needs an earlier addOwned, because mOwnedComponents is null until then. Removes the
		/// description item from the latest addOwned.
		/// </summary>
		public void removeOwned(ConstructionComponent component)
		{
			mOwnedComponents.Remove(component);

			mDescriptionItems.remove(mOwnedComponentDescriptionItem);
			mOwnedComponentDescriptionItem = null;
		}

		/// <summary>
		/// Returns the first owned component that has the flag and no usage cooldown left on its
		/// type, or null.
		/// </summary>
		public ConstructionComponent findOwnedComponent(int flag)
		{
			if (mOwnedComponents != null)
			{
				foreach (ConstructionComponent ownedComponent in mOwnedComponents)
				{
					float cooldown = getUsageCooldown(ownedComponent.getComponentType());
					if (cooldown == 0.0f && ownedComponent.getComponentType().hasFlag(flag))
					{
						return ownedComponent;
					}
				}
			}

			return null;
		}

		public VisitorShip getOwnedShip()
		{
			return mOwnedShip;
		}

		/// <summary>
		/// A ship is available only when it is set, not destroyed and landed.
		/// </summary>
		public bool isOwnedShipAvailable()
		{
			return mOwnedShip != null && !mOwnedShip.isDestroyed() && mOwnedShip.isLanded();
		}

		public void setOwnedShip(VisitorShip ship)
		{
			mOwnedShip = ship;
		}

		public float getTimeSinceRageDecision()
		{
			return mTimeSinceRageDecision;
		}

		public void clearTimeSinceRageDecision()
		{
			mTimeSinceRageDecision = 0.0f;
		}

		/// <summary>
		/// Clearing first removes the old condition's description item and sign, so only one
		/// condition is shown.
		/// </summary>
		public override void setCondition(ConditionType conditionType)
		{
			clearCondition();

			mCondition = Condition.create(conditionType);
			initCondition();
		}

		/// <summary>
		/// Needs mCondition to be set. Adds its description item and enables the condition sign at
		/// the type's severity.
		/// </summary>
		private void initCondition()
		{
			var type = mCondition.getConditionType();
			mDescriptionItems.add(type.getDescriptionItem());
			setSignEnabled(SignType.HumanCondition, type.getSeverity(), type.getWarningSign());
		}

		public void clearCondition()
		{
			if (mCondition != null)
			{
				mDescriptionItems.remove(mCondition.getConditionType().getDescriptionItem());
				mCondition = null;
				setSignDisabled(SignType.HumanCondition);
			}
		}

		public override Condition getCondition()
		{
			return mCondition;
		}

		/// <summary>
		/// Counts basic meals in a row. Reaching BasicMealMalnutritionCount sets malnutrition and
		/// restarts the count, and any other meal resets it. Example with a limit of 3: basic,
		/// basic, balanced leaves 0, while three basic meals trigger malnutrition.
		/// </summary>
		public override void onMealEaten(ResourceSubtype subtype)
		{
			if (subtype == ResourceSubtype.Basic) // Poor diet
			{
				mBasicMealCount++;
				if (mBasicMealCount >= GameplayConstants.BasicMealMalnutritionCount)
				{
					setCondition(TypeList<ConditionType, ConditionTypeList>.find<ConditionMalnutrition>());
					mBasicMealCount = 0;
				}
			}
			else // Balanced diet
			{
				mBasicMealCount = 0;
			}

			base.onMealEaten(subtype);
		}

		public override string getHelpId()
		{
			// Special help entries have the type's name
			return mSpecialization.GetType().Name;
		}

		public override void playFleeSound()
		{
			if (mGender == Gender.Male)
			{
				Singleton<AudioPlayer>.getInstance().play(SoundList.getInstance().CharacterFleeMale, this);
			}
			else
			{
				Singleton<AudioPlayer>.getInstance().play(SoundList.getInstance().CharacterFleeFemale, this);
			}
		}

		/// <summary>
		/// True when any interaction is with a sleeper or healing component. Such humans are not
		/// knocked out and get the wider, lower selection box.
		/// </summary>
		private bool isLayingDown()
		{
			if (mInteractions != null)
			{
				for (var i = 0; i < mInteractions.Count; i++)
				{
					var component = mInteractions[i].getSelectable() as ConstructionComponent;
					if (component != null)
					{
						ComponentType type = component.getComponentType();
						if (type.hasFlag(ComponentType.FlagSleeper) || type.hasFlag(ComponentType.FlagHeal))
						{
							return true;
						}
					}
				}
			}

			return false;
		}
        
		/// <summary>
		/// Lying down gives a 1-unit cube centred 0.5 up. Standing gives 0.5 × 1.7 × 0.5 centred
		/// 0.85 up, which spans from the feet to 1.7.
		/// </summary>
		public override Bounds getSelectionBounds()
		{
			if (isLayingDown())
			{
				return new Bounds(getPosition() + Vector3.up * 0.5f, new Vector3(1.0f, 1.0f, 1.0f));
			}

			return new
				Bounds(getPosition() + Vector3.up * 0.85f, new Vector3(0.5f, 1.7f, 0.5f));
		}

		/// <summary>
		/// Returns the first human in the shared character list who owns no component yet, or null
		/// when every human owns one.
		/// </summary>
		public static Human findOwnerForComponent(ConstructionComponent component)
		{
			foreach (Character character in mCharacters)
			{
				var human = character as Human;
				if (human != null)
				{
					if (human.mOwnedComponents == null || human.mOwnedComponents.Count == 0)
					{
						return human;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// A human needs a medic only while interacting with a healing component and having a
		/// condition.
		/// </summary>
		public override bool needsRestoring()
		{
			ConstructionComponent bed = getInteractionComponent();
			return bed != null && bed.hasFlag(ComponentType.FlagHeal) && mState == State.Interacting &&
			       mCondition != null;
		}

		public override Specialization getRestorerSpecialization()
		{
			return TypeList<Specialization, SpecializationList>.find<Medic>();
		}

		public override ResourceType getRestoringResource()
		{
			return TypeList<ResourceType, ResourceTypeList>.find<MedicalSupplies>();
		}

		/// <summary>
		/// Adds the amount to health; when the increase call returns true, the condition is cleared
		/// as well.
		/// </summary>
		public override bool restore(float amount)
		{
			if (getIndicator(CharacterIndicator.Health).increase(amount))
			{
				clearCondition();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Condition and owned-ship details are appended only when the debug manager asks for extra
		/// info.
		/// </summary>
		public override string getDescription()
		{
			string description = base.getDescription();

			if (Singleton<DebugManager>.getInstance().showExtraDescriptionInfo())
			{
				if (mCondition != null)
				{
					description += mCondition.getDescription() + "\n";
				}

				if (mOwnedShip != null)
				{
					description += "Owned ship: " + mOwnedShip + "\n";
				}
			}
			return description;
		}

		/// <summary>
		/// Scans for the closest living human other than the given character. A null specialization
		/// matches any human, otherwise only that specialization. Squared distances give the same
		/// order without square roots.
		/// </summary>
		public static Human findNearest(Character character, Specialization specialization = null)
		{
			float minDistanceSquared = float.MaxValue;
			Human nearestHuman = null;
			foreach (Character potentialHuman in mCharacters)
			{
				var candidate = potentialHuman as Human;
				if (candidate != character && candidate != null && !candidate.isDead())
				{
					if (candidate.getSpecialization() == specialization || specialization == null)
					{
						float sqrDistance = (character.getPosition() - candidate.getPosition()).sqrMagnitude;
						if (sqrDistance < minDistanceSquared)
						{
							nearestHuman = candidate;
							minDistanceSquared = sqrDistance;
						}
					}
				}
			}

			return nearestHuman;
		}

		/// <summary>
		/// Searches only the intruder list for a living, conscious, detected Guest inside the base
		/// that is not the caller, has at most maxTargeters, and lies strictly within maxRadius.
		/// The default radius of 10000 gives a squared limit of 1e8. Returns null when no intruder
		/// list exists.
		/// </summary>
		public static Guest findNearestDetectedIntruder(Character character, int maxTargeters = int.MaxValue,
			float maxRadius = 10000.0f)
		{
			float maxRadiusSquared = maxRadius * maxRadius;

			List<Character> intruders = null;
			if (mSpecializationCharacters.TryGetValue(SpecializationList.IntruderInstance, out intruders))
			{
				float minDistanceSquared = float.MaxValue;

				Guest nearestGuest = null;
				for (var i = 0; i < intruders.Count; i++)
				{
					var candidate = intruders[i] as Guest;
					if (candidate != null && candidate.getTargeterCount() <= maxTargeters &&
					    candidate.getLocation() == Location.Interior && candidate != character && !candidate.isDead() &&
					    !candidate.isKo())
					{
						if (candidate.hasStatusFlag(Character.StatusFlagDetected))
						{
							float sqrDistance = (character.getPosition() - candidate.getPosition()).sqrMagnitude;
							if (sqrDistance < maxRadiusSquared && sqrDistance < minDistanceSquared)
							{
								nearestGuest = candidate;
								minDistanceSquared = sqrDistance;
							}
						}
					}
				}

				return nearestGuest;
			}

			return null;
		}

		/// <summary>
		/// Works like findNearest for a character but starts from a point and considers every
		/// living human.
		/// </summary>
		public static Human findNearest(Vector3 position)
		{
			float minDistanceSquared = float.MaxValue;
			Human nearestHuman = null;
			foreach (Character potentialHuman in mCharacters)
			{
				var candidate = potentialHuman as Human;
				if (candidate != null && !candidate.isDead())
				{
					float sqrDistance = (position - candidate.getPosition()).sqrMagnitude;
					if (sqrDistance < minDistanceSquared)
					{
						nearestHuman = candidate;
						minDistanceSquared = sqrDistance;
					}
				}
			}

			return nearestHuman;
		}

		/// <summary>
		/// Returns the first colonist, then the first guest, and otherwise null.
		/// </summary>
		public static Human getFirstHuman()
		{
			// Prefer colonists, then guests
			List<Character> characters = null;
			if (mTypeCharacters.TryGetValue(typeof(Colonist), out characters))
			{
				if (characters.Count > 0)
				{
					return (Human) characters[0];
				}
			}

			if (mTypeCharacters.TryGetValue(typeof(Guest), out characters))
			{
				if (characters.Count > 0)
				{
					return (Human) characters[0];
				}
			}

			return null;
		}

		/// <summary>
		/// Applies to every character in the shared list, not only humans, skipping fearless
		/// specializations and anyone knocked out or dead. The radius test is strict.
		/// </summary>
		public static void decayMoraleRadius(Vector3 position, float radius, float amount)
		{
			float radiusSquared = radius * radius;
			for (var i = 0; i < Character.mCharacters.Count; i++)
			{
				var character = Character.mCharacters[i];
				if (!character.getSpecialization().isFearless() && !character.isKo() && !character.isDead())
				{
					if ((character.getPosition() - position).sqrMagnitude < radiusSquared)
					{
						character.decayIndicator(CharacterIndicator.Morale, amount);
					}
				}
			}
		}

		/// <summary>
		/// Interrupts everyone near a point except intruders, the dead and those fighting. Combat
		/// specializations only drop their current interaction; everyone else who carries nothing
		/// and is not fleeing also goes idle.
		/// </summary>
		public static void setIdleRadius(Vector3 position, float radius)
		{
			float radiusSquared = radius * radius;
			for (var i = 0; i < Character.mCharacters.Count; i++)
			{
				var character = Character.mCharacters[i];
				if (character.getSpecialization() != SpecializationList.IntruderInstance && !character.isDead())
				{
					if ((character.getPosition() - position).sqrMagnitude < radiusSquared)
					{
						if (!character.isFighting())
						{
							if (Singleton<SecurityManager>.getInstance().isSpecializationCombating(
								character.getSpecialization()))
							{
								// Interrupt
								if (character.getState() == State.Interacting)
								{
									character.removeInteraction(character.getFirstInteraction());
								}
							}
							else
							{
								if (!character.isLoaded() && !character.isFleeing())
								{
									// Interrupt
									if (character.getState() == State.Interacting)
									{
										character.removeInteraction(character.getFirstInteraction());
									}

									character.setIdle();
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Rerolls the head, skin and hair of every human and rebuilds their models. Skin and hair
		/// keep their old values when no ethnic parameters exist.
		/// </summary>
		public static void debugRandomizeHeads()
		{
			for (var i = 0; i < Character.mCharacters.Count; i++)
			{
				var human = Character.mCharacters[i] as Human;
				if (human != null)
				{
					human.mHeadIndex = Random.Range(0, human.mSpecialization.getHeadCount(human.mGender));

					EthnicParameters ethnicParameters = human.mSpecialization.getEthnicParameters(human.mGender,
						human.mHeadIndex);
					if (ethnicParameters != null)
					{
						human.mSkinColorIndex = Random.Range(0, ethnicParameters.SkinColors.Length);
						human.mHairColorIndex = Random.Range(0, ethnicParameters.HairColors.Length);
					}

					human.createModel();
				}
			}
		}
	}
}
