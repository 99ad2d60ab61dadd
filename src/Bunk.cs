/*
 * Sets up a two-person bunk that restores Sleep only, unlike Bed, which also restores Morale.
 */
namespace Planetbase
{
	/*!
		Bunk bed for two characters.
	*/
	public class Bunk : ComponentType
	{
		public Bunk()
		{
			mConstructionCosts = new ResourceAmounts();
			mConstructionCosts.add(ResourceTypeList.find<Bioplastic>(), 1);

			// Visual properties.
			this.mIcon = this.loadIcon();

			// Recover energy over time.
			this.mStatusRecoveryTimes = new float[(int)CharacterIndicator.Count];
			// Reads the shared SleepRestoreTime constant rather than the literal 225 that Bed
			// uses.
			this.mStatusRecoveryTimes[(int)CharacterIndicator.Sleep] = GameplayConstants.SleepRestoreTime;
			this.mPrimaryStatusRecovery = CharacterIndicator.Sleep;
			this.addUsageAnimation(CharacterAnimationType.Sleep);

			// Animations.
			this.mTransitionInAnimations = new CharacterAnimation[] { new CharacterAnimation(CharacterAnimationType.LieDownSleep), new CharacterAnimation(CharacterAnimationType.ClimbBunk) };
			// Both transition arrays hold two entries, where Bed and SickBayBed hold one each.
			// mMaxUsers below is also 2.
			this.mTransitionOutAnimations = new CharacterAnimation[]  { new CharacterAnimation(CharacterAnimationType.WakeupBed), new CharacterAnimation(CharacterAnimationType.WakeupBunk) };

			// Other properties.
			this.mMaxUsers = 2;
			this.mRadius = 1.45f;
			this.mWallSeparation = 1.1f;
			this.mFlags = 33554818;
			this.initStrings();
		}
	}
}
