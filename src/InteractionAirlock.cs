/*
 * Moves a character through an airlock in stages. Only the interaction first in the airlock's
 * queue advances; later ones are reset to Wait and walk to a slot given by getQueuePosition.
 * Subclasses choose transitions and targets in onStageDone, while this class accumulates stage
 * time, steps the character toward mTarget and switches between walk and idle animations itself.
 * The four airlock points are reread on both init and deserialize, and stage, progress and target
 * are saved so a loaded interaction resumes mid-way.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

namespace Planetbase
{
	// Character interaction for waiting, going through and using an airlock.
	public abstract class InteractionAirlock : InteractionConstruction
	{
	    protected enum Stage
	    {
		    Wait,
		    GoEntry,
		    GoChange,
		    Change,
		    GoDecompress,
		    Decompress,
		    Exit
	    }

		protected Stage mStage = Stage.Wait;
		protected Vector3 mEntryPoint;
		protected Vector3 mChangePoint;
		protected Vector3 mDecompressionPoint;
		protected Vector3 mExitPoint;
		/// <summary>
		/// Time accumulated in the current stage; a stage ends once this exceeds 1.0, or
		/// immediately for Wait.
		/// </summary>
		protected float mStageProgress;
		protected Vector3 mTarget;

		protected CharacterAnimationType mAnimationType;
		
		protected const string AnimationOpenInterior = "airlock_open_interior";
		protected const string AnimationCloseInterior = "airlock_close_interior";
		protected const string AnimationOpenExterior = "airlock_open_exterior";
		protected const string AnimationCloseExterior = "airlock_close_exterior";

		public const float AnimationSpeed = 3.0f;

		protected abstract void onStageDone();
		protected abstract Vector3 getQueuePosition(int i);

		protected InteractionAirlock()
		{
		}
		
		public override List<CharacterAnimation> getCharacterAnimations(Character character)
		{
			// When the character animation is set manually don't request any automatic ones
			return null;
		}

		protected override void serialize(XmlNode parent, string name)
		{
			base.serialize(parent, name);
			// The fields go into the last child of parent, the node base.serialize is expected to
			// have just added.
			var node = parent.LastChild;
			Serialization.serializeInt(node, "stage", (int)mStage);
			Serialization.serializeFloat(node, "stage-progress", mStageProgress);
			Serialization.serializeVector3(node, "target", mTarget);
		}

		protected override void init(Character character, Selectable construction)
		{
			base.init(character, construction);
			initPoints();
		}

		protected override void deserialize(XmlNode node)
		{
			base.deserialize(node);
			mStage = (Stage)Serialization.deserializeInt(node["stage"]);
			mStageProgress = Serialization.deserializeFloat(node["stage-progress"]);
			mTarget = Serialization.deserializeVector3(node["target"]);
			// Points are not saved, so they are rebuilt from the airlock after loading; this also
			// restarts the walk animation.
			initPoints();
		}

		private void initPoints()
		{
			var airlock = mSelectable as Construction;
			mEntryPoint = airlock.getPoint("entry_point").position;
			mChangePoint = airlock.getPoint("change_point").position;
			mDecompressionPoint = airlock.getPoint("decompression_point").position;
			mExitPoint = airlock.getPoint("exit_point").position;
			mCharacter.playWalkAnimation();
			mAnimationType = CharacterAnimationType.Walk;
		}

		public bool isWaiting()
		{
			return mStage == Stage.Wait;
		}

		public Construction getAirlock()
		{
			return mSelectable as Construction;
		}

		public override bool update(float timeStep)
		{
			if (base.update(timeStep))
			{
				return true;
			}

			if(mSelectable.getFirstInteraction() == this)
			{
				// This is the first in the queue, progress interaction

				mStageProgress += timeStep;

				// Wait ends on the first tick this interaction leads the queue, without the
				// one-unit delay the other stages need.
				if (mStageProgress > 1.0f || mStage == Stage.Wait)
				{
					// Taken before onStageDone, which may change mStage, so completion depends on
					// the stage that just ended.
					bool done = mStage == Stage.Exit;

					onStageDone();
					mStageProgress = 0.0f;

					if (done)
					{
						return true;
					}
				}
			}
			else
			{
				// This isn't the first in the queue, wait in queue

				mStage = Stage.Wait;
				mTarget = getQueuePosition(mSelectable.getInteractionIndex(this));
			}

			Vector3 toTarget = mTarget - mCharacter.getPosition();
			float distance = toTarget.magnitude;
			// Speed is 4 per time unit, clamped so the step never overshoots: timeStep 0.1 and
			// distance 0.3 give a step of 0.3.
			float step = Mathf.Min(4.0f * timeStep, distance);

			if (distance > 0.25f)
			{
				// Target is still distant, move towards target
				
				// While waiting close to the airlock look at the middle of the airlock
				Vector3 direction;
				if (mStage == Stage.Wait && distance < 1.0f)
				{
					direction = MathUtil.flatDirection(mSelectable.getPosition() - mCharacter.getPosition());
				}
				else
				{
					direction = MathUtil.flatDirection(toTarget);
				}

				var prevDirection = mCharacter.getDirection();
				mCharacter.setPosition(mCharacter.getPosition() + toTarget.normalized * step);
				mCharacter.setDirection(Vector3.RotateTowards(prevDirection, direction, Mathf.PI * 2.0f * timeStep, 0.1f));

				if (mAnimationType != CharacterAnimationType.Walk)
				{
					mAnimationType = CharacterAnimationType.Walk;
					mCharacter.playWalkAnimation();
				}
			}
			else
			{
				// Target is sufficiently close
				
				if (mStage == Stage.GoEntry)
				{
					// Arriving finishes GoEntry: progress 1.0 plus the next tick's time step
					// exceeds 1.0.
					mStageProgress = 1.0f;
				}

				if (mAnimationType != CharacterAnimationType.Idle)
				{
					mAnimationType = CharacterAnimationType.Idle;
					mCharacter.playIdleAnimation(CharacterAnimation.PlayMode.CrossFade);
				}
			}

			return false;
		}

		public override void destroy()
		{
			base.destroy();
		}
	}
}
