namespace Planetbase
{
	//! Decorative plant.
	public class DecorativePlant : ComponentType
	{
		public DecorativePlant()
		{
			mConstructionCosts = new ResourceAmounts();
			mConstructionCosts.add(ResourceTypeList.BioplasticInstance, 1);

			// Visual properties.
			this.mIcon = this.loadIcon();

			// Recover comfort over time.
			this.mStatusRecoveryTimes = new float[(int)CharacterIndicator.Count];
			this.mStatusRecoveryTimes[(int)CharacterIndicator.Morale] = GameplayConstants.DefaultMoraleRestoreTime;
			this.mPrimaryStatusRecovery = CharacterIndicator.Morale;
			this.addUsageAnimation(CharacterAnimationType.Idle);

			// Other properties.
			this.mMaxUsageTime = 10;
			this.mUsageCooldown = 120;
			this.mFlags = FlagRelaxing;
			this.mRadius = 0.5f;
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
