/*
 * Walks a character from outside to inside. Starting at mExitPoint, the character opens the
 * exterior door, moves to the decompression point and closes it. It then opens the interior door,
 * goes to the change point and closes that door. Last, its location is switched and it is sent to
 * mEntryPoint with a random flat offset. Wait resumes at GoEntry.
 */
using UnityEngine;

namespace Planetbase
{
	public class InteractionAirlockEnter : InteractionAirlock
	{
		protected override void init(Character character, Selectable construction)
		{
			base.init(character, construction);
			mStage = Stage.GoEntry;
			mTarget = mExitPoint;
		}

		protected override void onStageDone()
		{
			Construction construction = mSelectable as Construction;
			switch(mStage)
			{
				case Stage.Wait:
					mStage = Stage.GoEntry;
					mTarget = mExitPoint;
					break;
				case Stage.GoEntry:
					construction.playAnimation(AnimationOpenExterior, WrapMode.ClampForever, AnimationSpeed);
					construction.playSound(SoundList.getInstance().AirlockOpen);
					mStage = Stage.GoDecompress;
					mTarget = mDecompressionPoint;
					break;
				case Stage.GoDecompress:
					mStage = Stage.Decompress;
					construction.playAnimation(AnimationCloseExterior, WrapMode.ClampForever, AnimationSpeed);
					construction.playSound(SoundList.getInstance().AirlockClose);
					break;
				case Stage.Decompress:
					mStage = Stage.GoChange;
					construction.playAnimation(AnimationOpenInterior, WrapMode.ClampForever, AnimationSpeed);
					mTarget = mChangePoint;
					break;
				case Stage.GoChange:
					mStage = Stage.Change;
					construction.playAnimation(AnimationCloseInterior, WrapMode.ClampForever, AnimationSpeed);
					break;
				case Stage.Change:
					mCharacter.switchLocation();
					mStage = Stage.Exit;
					mTarget = mEntryPoint + MathUtil.randFlatVector(0.5f);
					break;
			}
		}

		/// <summary>
		/// Slots run backward from mExitPoint, i units against the forward axis and one unit right,
		/// so slot 0 sits beside mExitPoint.
		/// </summary>
		protected override Vector3 getQueuePosition(int i)
		{
			Transform airlockTransform = mSelectable.getTransform();
			return mExitPoint - airlockTransform.forward * i + airlockTransform.right;
		}
	}
}
