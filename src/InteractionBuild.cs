/*
 * Moves a worker to a buildable's build point and advances its construction every frame. postInit
 * marks the buildable as being built and creates a sparks effect. update then switches between
 * walking and building: it starts the welding animation, looping sound and sparks only on entering
 * Building, and stops them only on entering Walking. When updateBuild reports completion, it posts
 * a structure or component message and ends the interaction. destroy stops the sound and hands the
 * sparks back to the ParticleManager.
 */
using UnityEngine;

namespace Planetbase
{
	public class InteractionBuild : InteractionBuildable
	{
		protected enum State
		{
			Invalid,
			Building,
			Walking
		}

		private const float BuildDistance = 0.25f;
		private const float MoveSpeed = 4.0f;
		private const float BuildCosAngle = MathUtil.Cos5; // 5 degrees

		/// <summary>
		/// Starts as Invalid, so the first update always crosses into Building or Walking and
		/// starts or stops the matching effects.
		/// </summary>
		protected State mState;
		/// <summary>
		/// Id of the looping construction sound; the walking branch treats -1 as no sound playing.
		/// </summary>
		protected int mSoundId;
		protected ParticleSystemData mSparks;

		/// <summary>
		/// Sparks attach to the character's particle point if it has one, else 0.75 units forward
		/// of its anchor point, else 0.5 forward and 1 up from the character itself. They stay
		/// disabled until building starts.
		/// </summary>
		protected override void postInit()
		{
			base.postInit();

			((Buildable)mSelectable).startBuilding();

			mSparks = Singleton<ParticleManager>.getInstance().create(ResourceList.getInstance().Particles.Sparks);
			Transform anchor = mCharacter.getAnchorPoint();
			Transform particlePoint = mCharacter.getParticlePoint();
			GameObject sparksObject = mSparks.getGameObject();
			if(particlePoint != null)
			{
				sparksObject.transform.SetParent(particlePoint, false);
			}
			else if(anchor != null)
			{
				sparksObject.transform.localPosition = Vector3.forward * 0.75f;
				sparksObject.transform.SetParent(anchor, false);
			}
			else
			{
				Debug.LogWarning("Character doesn't have anchor point for sparks: " + mCharacter.getName());
				sparksObject.transform.SetParent(mCharacter.getTransform(), false);
				sparksObject.transform.localPosition = Vector3.forward * 0.5f + Vector3.up;
			}
			mSparks.setEmissionEnabled(false);
		}

		public override void destroy()
		{
			mSelectable.stopSound(ref mSoundId);

			base.destroy();

			if(mSparks != null)
			{
				Singleton<ParticleManager>.getInstance().stop(mSparks);
				mSparks = null;
			}
		}

		/// <summary>
		/// Returns true to end the interaction, either when the buildable is destroyed or when it
		/// finishes. Otherwise it walks toward the target from getBuildTarget, turns to the given
		/// orientation, and builds only once it is within BuildDistance and facing within
		/// BuildCosAngle.
		/// </summary>
		public override bool update(float timeStep)
		{
			Buildable buildable = mSelectable as Buildable;
			if(buildable.isDestroyed())
				return true;

			Vector3 orientation;
			Vector3 buildTarget = buildable.getBuildTarget(mCharacter.getPosition(), out orientation);
			float distance = (mCharacter.getPosition() - buildTarget).magnitude;
			float cosAngle = Vector3.Dot(mCharacter.getDirection(), orientation);
			if((distance < BuildDistance) && (cosAngle > BuildCosAngle))
			{
				// Fix the position, so breaking a larger buildings doesn't cause discontinuity
				mCharacter.setPosition(buildTarget);
				// Progress per frame is timeStep scaled by work speed, so a worker with speed 1.5
				// at timeStep 0.02 adds 0.03.
				if(buildable.updateBuild(timeStep * mCharacter.getWorkSpeed()))
				{
					// Complete the construction
					Message message = new Message(StringList.get("message_structure_completed", buildable.getName()), ResourceList.StaticIcons.Build, buildable);
					if(buildable is ConstructionComponent)
						message.setCondensedMessage(Message.ComponentsBuilt);
					else
						message.setCondensedMessage(Message.StructuresBuilt);
					Singleton<MessageLog>.getInstance().addMessage(message);
					return true;
				}
				else
				{
					// Start effects when we start constructing
					if(mState != State.Building)
					{
						mSoundId = mSelectable.playSoundLoop(SoundList.getInstance().ConstructionProcess);
						mSparks.setEmissionEnabled(true);

						mCharacter.playAnimation(new CharacterAnimation(CharacterAnimationType.Build, CharacterProp.Count, CharacterProp.Welder), WrapMode.Loop, CharacterAnimation.PlayMode.CrossFade);
					}
				}
				mState = State.Building;
			}
			else
			{
				// If out of range or not facing the right way
				if(distance > BuildDistance)
				{
					// Move towards the construction
					Vector3 direction = (buildTarget - mCharacter.getPosition()).normalized;
					// Turns in place at up to 2π radians per second before stepping. Each step is
					// capped at MoveSpeed times timeStep and at the remaining distance: 0.4 units
					// at timeStep 0.1, or 0.3 when only 0.3 remain.
					if(Vector3.Dot(mCharacter.getDirection(), direction) < MathUtil.Cos1) // 1 degree
					{
						mCharacter.setDirection(Vector3.RotateTowards(mCharacter.getDirection(), direction, timeStep * 2.0f * Mathf.PI, 1.0f));
					}
					else
					{
						mCharacter.setDirection(direction);
						float moveDistance = Mathf.Min(distance, MoveSpeed * timeStep);
						mCharacter.setPosition(mCharacter.getPosition() + mCharacter.getDirection() * moveDistance);
					}
				}
				// If close to the target, try to face the right way for building
				else if(cosAngle < BuildCosAngle)
				{
					mCharacter.setDirection(Vector3.RotateTowards(mCharacter.getDirection(), orientation, timeStep * 2.0f * Mathf.PI, 1.0f));
				}

				// Disable effects when we move
				if(mState != State.Walking)
				{
					mSparks.setEmissionEnabled(false);
					mCharacter.playAnimation(new CharacterAnimation(CharacterAnimationType.Walk), WrapMode.Loop, CharacterAnimation.PlayMode.CrossFade);

					if(mSoundId != AudioSlot.InvalidId)
					{
						Singleton<AudioPlayer>.getInstance().stopSound(mSoundId);
						mSoundId = AudioSlot.InvalidId;
					}
				}

				mState = State.Walking;
			}

			return false;
		}

		public override string getDescription()
		{
			return base.getDescription() + StringList.get("building", mSelectable.getName());
		}

		/// <summary>
		/// Returns null because this interaction plays its own animations through playAnimation in
		/// update.
		/// </summary>
		public override System.Collections.Generic.List<CharacterAnimation> getCharacterAnimations(Character character)
		{
			return null;
		}
	}
}
