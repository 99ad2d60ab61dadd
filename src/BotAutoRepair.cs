/*
 * Sets up a repair station that restores the Condition indicator of bots. It has no operator
 * specialization and a power value of -3000, the same as BotWorkshop.
 */
namespace Planetbase
{
	/*! An automatic facility for repairing bots. */
	public class BotAutoRepair : ComponentType
	{
		public BotAutoRepair()
		{
			mConstructionCosts = new ResourceAmounts();
			mConstructionCosts.add(ResourceTypeList.find<Metal>(), 1);
			mConstructionCosts.add(ResourceTypeList.find<Semiconductors>(), 2);

			// Visual properties.
			this.mIcon = this.loadIcon();

			// Recover condition/health over time.
			this.mStatusRecoveryTimes = new float[(int)CharacterIndicator.Count];
			// Condition is the only recovery slot filled, and it is also made the primary recovery
			// below.
			this.mStatusRecoveryTimes[(int)CharacterIndicator.Condition] = 60;
			this.mPrimaryStatusRecovery = CharacterIndicator.Condition;
			this.addUsageAnimation(CharacterAnimationType.BeingRepaired);

			// Other properties.
			this.mPowerGeneration = -3000;
			this.mFlags = 8388612;
			this.initStrings();
		}
	}
}
