/*
 * Sets up a pull-up bar that restores Morale. It shares its recovery time, cooldown and flag value
 * with Treadmill, but caps each use at 30 instead of 60.
 */
using UnityEngine;

namespace Planetbase
{
	/*! Exercise pullups bar. */
	public class ExerciseBar : ComponentType
	{
		public ExerciseBar()
		{
			mConstructionCosts = new ResourceAmounts();
			mConstructionCosts.add(ResourceTypeList.MetalInstance, 1);

			// Visual properties.
			this.mIcon = this.loadIcon();

			// Recover comfort over time.
			this.mStatusRecoveryTimes = new float[(int)CharacterIndicator.Count];
			this.mStatusRecoveryTimes[(int)CharacterIndicator.Morale] = GameplayConstants.DefaultMoraleRestoreTime;
			this.mPrimaryStatusRecovery = CharacterIndicator.Morale;
			// Pull is the single usage animation; no transition animations are set.
			this.addUsageAnimation(CharacterAnimationType.Pull);

			// Other properties.
			this.mMaxUsageTime = 30;
			this.mUsageCooldown = 120;
			this.mFlags = 35651600;
			this.mRadius = 0.75f;
			this.initStrings();
		}
	}
}
