/*
 * Sets up the bot factory, which consumes Metal, Bioplastic and Semiconductors and registers
 * Carrier, Constructor and Driller as products over BotProductionTime. It is operated by an
 * Engineer with its own WorkBotWorkshop animation.
 */
namespace Planetbase
{
	/*! A factory that produces various bots. */
	public class BotWorkshop : ComponentType
	{
		public BotWorkshop()
		{
			mConstructionCosts = new ResourceAmounts();
			mConstructionCosts.add(ResourceTypeList.find<Metal>(), 2);
			mConstructionCosts.add(ResourceTypeList.find<Bioplastic>(), 1);

			// Visual properties.
			this.mIcon = this.loadIcon();

			// Resource consumption and production.
			this.addResourceConsumption<Metal>();
			this.addResourceConsumption<Bioplastic>();
			this.addResourceConsumption<Semiconductors>();
			// Bots are registered with addBotProduction rather than addResourceProduction.
			this.addBotProduction<Carrier>();
			this.addBotProduction<Constructor>();
			this.addBotProduction<Driller>();
			this.mEmbeddedResourceCount = 3;
			this.mPowerGeneration = -3000;
			this.mResourceProductionPeriod = GameplayConstants.BotProductionTime;

			// Other properties.
			this.mFlags = 131112;
			this.mOperatorSpecialization = SpecializationList.find<Engineer>();
			this.addUsageAnimation(CharacterAnimationType.WorkBotWorkshop);
			this.initStrings();
		}
	}
}
