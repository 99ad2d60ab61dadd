/*
 * Sets up a bench that restores Morale through sitting. Sit and StandUp are the transitions around
 * an idle seated usage animation.
 */
namespace Planetbase
{
	/*!
		Bench for characters to sit on.
	*/
	public class Bench : ComponentType
	{
		public Bench()
		{
			mConstructionCosts = new ResourceAmounts();
			mConstructionCosts.add(ResourceTypeList.find<Bioplastic>(), 1);

			// Visual properties.
			this.mIcon = this.loadIcon();

			// Recover comfort over time.
			this.mStatusRecoveryTimes = new float[(int)CharacterIndicator.Count];
			// Morale is the only indicator given a recovery time. It reads the shared default that
			// ExerciseBar, Treadmill and VideoScreen also use.
			this.mStatusRecoveryTimes[(int)CharacterIndicator.Morale] = GameplayConstants.DefaultMoraleRestoreTime;
			this.mPrimaryStatusRecovery = CharacterIndicator.Morale;
			this.addUsageAnimation(CharacterAnimationType.SitIdle);

			// Animations.
			this.mTransitionInAnimations = new CharacterAnimation[] { new CharacterAnimation(CharacterAnimationType.Sit) };
			this.mTransitionOutAnimations = new CharacterAnimation[] { new CharacterAnimation(CharacterAnimationType.StandUp) };

			// Other properties.
			this.mMaxUsageTime = 60;
			// Each use is capped at 60 and followed by a cooldown of 120: the same cap as
			// Treadmill, but half its cooldown.
			this.mUsageCooldown = 120;
			this.mFlags = 2097168;
			this.mRadius = 0.75f;
			this.initStrings();
		}
	}
}
