namespace Planetbase
{
	/*! Decorative tree. */
	public abstract class Tree : ComponentType
	{
		public Tree()
		{
			mConstructionCosts = new ResourceAmounts();

			// Visual properties.
			this.mIcon = this.loadIcon();

			// Produce a bit of oxygen.
			this.mOxygenGeneration = 2;

			// Recover comfort over time.
			this.mStatusRecoveryTimes = new float[(int)CharacterIndicator.Count];
			this.mStatusRecoveryTimes[(int)CharacterIndicator.Morale] = GameplayConstants.DefaultMoraleRestoreTime;
			this.mPrimaryStatusRecovery = CharacterIndicator.Morale;
			this.addUsageAnimation(CharacterAnimationType.Idle);

			// Other properties.
			this.mMaxUsageTime = 10;
			this.mUsageCooldown = 120;
			this.mFlags = 32784;
			this.mRadius = 0.875f;
			this.addUsageAnimation(CharacterAnimationType.Watch);
			this.initStrings();
		}

		//! From TooltipInterface, return "Looking at ..."
		public override string getUsageDescription()
		{
			return StringList.get("looking_at", this.getName());
		}

		//! From TooltipInterface, return "Being looked at by ..."
		public override string getPassiveUsageDescription(string user)
		{
			return StringList.get("being_looked_at", user);
		}
	}
}
