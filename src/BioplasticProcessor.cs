/*
 * Sets up the factory that turns Starch into Bioplastic, with one consumed input, one product, a
 * Worker operator and a power value of -1000. Apart from the resource types and production period,
 * it matches MetalProcessor field for field, flags included.
 */
using System.Collections.Generic;

namespace Planetbase
{
	/*! A factory that converts Starch resources into Bioplastic resources. */
	public class BioplasticProcessor : ComponentType
	{
		public BioplasticProcessor()
		{
			mConstructionCosts = new ResourceAmounts();
			mConstructionCosts.add(ResourceTypeList.find<Metal>(), 1);

			// Visual properties.
			this.mIcon = this.loadIcon();

			// Resource consumption and production.
			this.mResourceConsumption = new List<ResourceType>();
			this.mResourceConsumption.Add(ResourceTypeList.find<Starch>());
			this.addResourceProduction<Bioplastic>();
			this.mEmbeddedResourceCount = 3;
			this.mResourceProductionPeriod = GameplayConstants.BioplasticProductionTime;
			this.mPowerGeneration = -1000;
			this.mFlags = 1572904;
			this.mOperatorSpecialization = SpecializationList.find<Worker>();
			this.addUsageAnimation(CharacterAnimationType.WorkStanding);
			this.initStrings();
		}
	}
}
