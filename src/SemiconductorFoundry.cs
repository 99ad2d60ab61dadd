/*
 * Sets up the factory that makes Semiconductors from Metal and Bioplastic, operated by an
 * Engineer. Its output is among the inputs listed by ArmsWorkshop and BotWorkshop. Its build cost
 * of one Metal and one Bioplastic matches its two inputs.
 */
using System.Collections.Generic;

namespace Planetbase
{
	/*! A factory that produces semiconductors. */
	public class SemiconductorFoundry : ComponentType
	{
		public SemiconductorFoundry()
		{
			mConstructionCosts = new ResourceAmounts();
			mConstructionCosts.add(ResourceTypeList.find<Metal>(), 1);
			mConstructionCosts.add(ResourceTypeList.find<Bioplastic>(), 1);

			// Visual properties.
			this.mIcon = this.loadIcon();

			// Resource consumption and production
			this.mResourceConsumption = new List<ResourceType>();
			this.mResourceConsumption.Add(ResourceTypeList.find<Metal>());
			this.mResourceConsumption.Add(ResourceTypeList.find<Bioplastic>());
			this.addResourceProduction<Semiconductors>();
			// Two embedded resources, as in SparesWorkshop, where the processors and the Arms and
			// Bot workshops use 3.
			this.mEmbeddedResourceCount = 2;
			this.mPowerGeneration = -500;
			this.mResourceProductionPeriod = GameplayConstants.SemiconductorProductionTime;

			// Other properties.
			this.mFlags = 1048616;
			this.mOperatorSpecialization = SpecializationList.find<Engineer>();
			this.addUsageAnimation(CharacterAnimationType.WorkStanding);
			this.initStrings();
		}
	}
}
