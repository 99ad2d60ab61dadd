/*
 * A robot character whose one need is the Condition indicator. Each tick wears the condition down
 * at a rate scaled by the specialization's integrity factor, except while a restore interaction is
 * running. The condition's level sets the state. At its minimum the bot dies and a message is
 * logged, when extremely low it is knocked out, and once it has climbed back above that level it
 * is set idle after its interactions end. A knocked-out bot asks an Engineer to restore it with
 * spares, and restore raises the condition.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	// A robot: the carrier, constructor and driller bots. It needs no oxygen, food or sleep, but its
	// condition wears down; a bot in poor condition breaks down until an engineer fixes it with spares,
	// and a bot whose condition runs out is lost.
	public class Bot : Character
	{
		/// <summary>
		/// Base wear time in seconds. The amount passed each tick is timeStep / (3600 × integrity
		/// factor), so a factor of 2 halves the wear.
		/// </summary>
		private const float ConditionDecayTime = 3600.0f;

		public Bot()
		{
			var conditionIndicator = new Indicator(StringList.get("condition"), ResourceList.StaticIcons.Condition,
				IndicatorType.Condition, 1.0f, 1.0f, SignType.Condition);
			conditionIndicator.setLevels(0.1f, 0.3f, 0.5f, 0.8f);
			conditionIndicator.setOrientation(IndicatorOrientation.Vertical);
			mIndicators[(int)CharacterIndicator.Condition] = conditionIndicator;
		}

		protected override void init(Specialization specialization, Vector3 position, Location location)
		{
			base.init(specialization, position, location);

			// The id is padded to three digits after the prefix and dash, so bot id 7 shows as
			// 007.
			mName = specialization.getNamePrefix() + "-" + Singleton<IdGenerator>.getInstance().generateBot().ToString("000");
		}

		public override void tick(float timeStep)
		{
			base.tick(timeStep);

			// No wear while being repaired.
			Indicator conditionIndicator = getIndicator(CharacterIndicator.Condition);
			// Only the first interaction is checked. A bot under repair does not wear and is not
			// knocked out again.
			bool beingRestored = mState == State.Interacting && mInteractions[0].isRestoreStatusInteraction();
			if (!beingRestored)
			{
				updateIndicator(conditionIndicator, timeStep / (ConditionDecayTime * mSpecialization.getIntegrityFactor()), SignType.Condition);
			}

			if (conditionIndicator.isMin())
			{
				setDead();
			}
			else if (conditionIndicator.isExtremelyLow())
			{
				// The state check stops setKo from running again on every tick while the condition
				// stays extremely low.
				if (mState != State.Ko && !beingRestored)
				{
					setKo();
				}
			}
			else if (mState == State.Ko && !anyInteractions())
			{
				// The condition is back above extremely low, so a knocked-out bot with no
				// interaction left wakes up.
				setIdle();
			}
		}

		protected override void setKo()
		{
			base.setKo();

			// Queued animations are dropped so that the Die animation, held on its last frame,
			// stays playing while the bot is knocked out.
			mQueuedAnimation = null;
			mQueuedAnchorPoint = null;
			playAnimation(new CharacterAnimation(CharacterAnimationType.Die), WrapMode.ClampForever, CharacterAnimation.PlayMode.CrossFade);
		}

		protected override void setDead()
		{
			Message message = new Message(StringList.get("message_bot_died", getName()), ResourceList.StaticIcons.Condition, this);
			message.setCondensedMessage(Message.DeathBot);
			Singleton<MessageLog>.getInstance().addMessage(message);

			base.setDead();
		}

		public static bool anyFree(int flag)
		{
			List<Character> bots;
			if (mTypeCharacters.TryGetValue(typeof(Bot), out bots))
			{
				for (int i = 0; i < bots.Count; ++i)
				{
					// Knocked-out bots are never counted, even when isFree holds for them.
					if (bots[i].hasFlag(flag) && bots[i].isFree() && !bots[i].isKo())
					{
						return true;
					}
				}
			}

			return false;
		}

		public override bool requiresOxygen()
		{
			return false;
		}

		public override bool hasInertia()
		{
			return true;
		}

		public override float getMaxSpeed()
		{
			// With speed factor 1, a loaded bot moves at 4 × 0.75 = 3.
			float maxSpeed = 4.0f * mSpecialization.getSpeedFactor();
			if (mLoadedResource != null)
			{
				maxSpeed *= 0.75f;
			}

			return maxSpeed;
		}

		public override bool needsRestoring()
		{
			// Repair is asked for only while the bot is knocked out, not whenever its condition is
			// low.
			return mState == State.Ko;
		}

		public override Specialization getRestorerSpecialization()
		{
			return TypeList<Specialization, SpecializationList>.find<Engineer>();
		}

		public override ResourceType getRestoringResource()
		{
			return ResourceTypeList.SparesInstance;
		}

		public override bool restore(float amount)
		{
			return getIndicator(CharacterIndicator.Condition).increase(amount);
		}

		protected override List<string> getAnimationNames(CharacterAnimationType animationType)
		{
			return mSpecialization.getAnimationNames(animationType, mLocation, Human.Gender.Unknown);
		}

		public override Bounds getSelectionBounds()
		{
			return new Bounds(getPosition() + Vector3.up * 0.5f, new Vector3(1.0f, 1.0f, 1.0f));
		}

		public override string getSubtitle()
		{
			return mSpecialization.getName();
		}

		public override Texture2D getIcon()
		{
			return mSpecialization.getIcon();
		}

		public override float getHeight()
		{
			return 1.0f;
		}
	}
}
