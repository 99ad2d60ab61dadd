/*
 * Sets up a single bed that restores Sleep and Morale while a character uses it, with lie-down and
 * wake-up transition animations around a sleeping usage animation.
 */
using UnityEngine;

namespace Planetbase
{
	/*!
		Bed for single character.
	*/
	public class Bed : ComponentType
	{
		public Bed()
		{
			mConstructionCosts = new ResourceAmounts();
			mConstructionCosts.add(ResourceTypeList.find<Bioplastic>(), 1);

			// Visual properties.
			this.mIcon = this.loadIcon();

			// Recover energy/comfort over time.
			this.mStatusRecoveryTimes = new float[(int)CharacterIndicator.Count];
			// Only Sleep and Morale get recovery times; every other indicator slot keeps the array
			// default of zero. The 225 here is a literal, while Bunk reads
			// GameplayConstants.SleepRestoreTime.
			this.mStatusRecoveryTimes[(int)CharacterIndicator.Sleep] = 225f;
			this.mStatusRecoveryTimes[(int)CharacterIndicator.Morale] = 360f;
			this.mPrimaryStatusRecovery = CharacterIndicator.Sleep;
			this.addUsageAnimation(CharacterAnimationType.Sleep);

			// Animations.
			this.mTransitionInAnimations = new CharacterAnimation[] { new CharacterAnimation(CharacterAnimationType.LieDownSleep) };
			this.mTransitionOutAnimations = new CharacterAnimation[] { new CharacterAnimation(CharacterAnimationType.WakeupBed) };

			// Other properties.
			this.mFlags = 33571074;
			this.mRadius = 1.3f;
			this.mWallSeparation = 1.15f;
			this.initStrings();
		}
	}
}
