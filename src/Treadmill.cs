/*
 * Sets up a treadmill that restores Morale while a character runs on it. It costs one Bioplastic
 * and one Metal and matches ExerciseBar's flags and recovery time.
 */
using UnityEngine;

namespace Planetbase
{
	/*! Exercise treadmill. */
	public class Treadmill : ComponentType
	{
		public Treadmill()
		{
			mConstructionCosts = new ResourceAmounts();
			mConstructionCosts.add(ResourceTypeList.BioplasticInstance, 1);
			mConstructionCosts.add(ResourceTypeList.MetalInstance, 1);

			// Visual properties.
			this.mIcon = this.loadIcon();

			// Recover comfort over time.
			this.mStatusRecoveryTimes = new float[(int)CharacterIndicator.Count];
			this.mStatusRecoveryTimes[(int)CharacterIndicator.Morale] = GameplayConstants.DefaultMoraleRestoreTime;
			this.mPrimaryStatusRecovery = CharacterIndicator.Morale;
			this.addUsageAnimation(CharacterAnimationType.Run);

			// Other properties.
			this.mMaxUsageTime = 60;
			// The 240 cooldown is twice that of Bench, ExerciseBar and VideoScreen.
			this.mUsageCooldown = 240;
			this.mFlags = 35651600;
			this.mRadius = 1;
			this.initStrings();
		}
	}
}
