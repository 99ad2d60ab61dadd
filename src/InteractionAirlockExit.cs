/*
 * Walks a character from inside to outside through an airlock. onStageDone advances mStage through
 * GoChange, Change, GoDecompress, Decompress and Exit, setting mTarget for each walking stage and
 * opening or closing the interior and exterior doors in turn. A Wait stage resumes at GoChange.
 */
using UnityEngine;

namespace Planetbase
{
	public class InteractionAirlockExit : InteractionAirlock
	{
		protected override void init(Character character, Selectable construction)
		{
			base.init(character, construction);
			mStage = Stage.GoChange;
			mTarget = mChangePoint;
		}

		protected override void onStageDone()
		{
			Construction construction = mSelectable as Construction;
			switch(mStage)
			{
				case Stage.Wait:
					mStage = Stage.GoChange;
					mTarget = mChangePoint;
					break;
				case Stage.GoChange:
					mStage = Stage.Change;
					break;
				case Stage.Change:
					// The location switches here, at the change point, and the airlock loses 10
					// oxygen before its interior door opens.
					mCharacter.switchLocation();
					construction.decreaseOxygen(10.0f);
					mStage = Stage.GoDecompress;
					construction.playAnimation(AnimationOpenInterior, WrapMode.ClampForever, AnimationSpeed);
					mTarget = mDecompressionPoint;
					break;
				case Stage.GoDecompress:
					mStage = Stage.Decompress;
					construction.playAnimation(AnimationCloseInterior, WrapMode.ClampForever, AnimationSpeed);
					break;
				case Stage.Decompress:
					mStage = Stage.Exit;
					construction.playAnimation(AnimationOpenExterior, WrapMode.ClampForever, AnimationSpeed);
					construction.playSound(SoundList.getInstance().AirlockOpen);
					mTarget = mExitPoint + MathUtil.randFlatVector(0.5f);
					break;
				case Stage.Exit:
					construction.playAnimation(AnimationCloseExterior, WrapMode.ClampForever, AnimationSpeed);
					construction.playSound(SoundList.getInstance().AirlockClose);
					break;
			}
		}

		/// <summary>
		/// Queue slot i lies i units along the airlock's forward axis from mEntryPoint and one unit
		/// to its right, so slot 2 is entry plus 2 forward plus right.
		/// </summary>
		protected override Vector3 getQueuePosition(int i)
		{
			Transform airlockTransform = mSelectable.getTransform();
			return mEntryPoint + airlockTransform.forward * i + airlockTransform.right;
		}
	}
}
