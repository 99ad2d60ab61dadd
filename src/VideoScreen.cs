namespace Planetbase
{
	/*! Video screen which provides entertainment to Colonists. */
	public class VideoScreen : ComponentType
	{
		public VideoScreen()
		{
			mConstructionCosts = new ResourceAmounts();
			mConstructionCosts.add(ResourceTypeList.find<Bioplastic>(), 1);

			// Visual properties.
			this.mIcon = this.loadIcon();

			// Recover comfort over time.
			this.mStatusRecoveryTimes = new float[(int)CharacterIndicator.Count];
			this.mStatusRecoveryTimes[(int)CharacterIndicator.Morale] = GameplayConstants.DefaultMoraleRestoreTime;
			this.mPrimaryStatusRecovery = CharacterIndicator.Morale;
			this.addUsageAnimation(CharacterAnimationType.Watch);

			// Other properties.
			this.mMaxUsageTime = 60;
			this.mUsageCooldown = 120;
			this.mFlags = 65808;
			this.mRadius = 1.25f;
			this.initStrings();
		}
	}
}
