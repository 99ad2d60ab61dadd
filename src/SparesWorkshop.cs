/*
 * Sets up the Engineer-operated factory that makes Spares from Metal and Bioplastic over
 * SparesProductionTime. It has the same power value as SemiconductorFoundry and the same flag
 * value as ArmsWorkshop.
 */
using System.Collections.Generic;

namespace Planetbase
{
	/*! A factory that produces spare parts used for repairing machinery. */
	public class SparesWorkshop : ComponentType
	{
		public SparesWorkshop()
		{
			mConstructionCosts = new ResourceAmounts();
			mConstructionCosts.add(ResourceTypeList.find<Metal>(), 1);

			// Visual properties.
			this.mIcon = this.loadIcon();

			// Resource consumption and production
			this.mResourceConsumption = new List<ResourceType>();
			this.mResourceConsumption.Add(ResourceTypeList.find<Metal>());
			this.mResourceConsumption.Add(ResourceTypeList.find<Bioplastic>());
			this.addResourceProduction<Spares>();
			this.addResourceProduction<Spares>();
			// Two embedded resources, matching SemiconductorFoundry, which takes the same two
			// inputs.
			this.mEmbeddedResourceCount = 2;
			this.mPowerGeneration = -500;
			this.mResourceProductionPeriod = GameplayConstants.SparesProductionTime;

			// Other properties.
			this.mFlags = 9437224;
			this.mOperatorSpecialization = SpecializationList.find<Engineer>();
			this.addUsageAnimation(CharacterAnimationType.WorkStanding);
			this.initStrings();
		}
	}
}
