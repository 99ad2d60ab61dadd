/*
 * Sets up the factory that turns Ore into Metal, operated by a Worker, with a power value of -1000
 * and three embedded resources. Apart from the resource types and production period, it matches
 * BioplasticProcessor field for field.
 */
using System.Collections.Generic;

namespace Planetbase
{
	/*! A factory that converts Ore resources into Metal resources. */
	public class MetalProcessor : ComponentType
	{
		public MetalProcessor()
		{
			mConstructionCosts = new ResourceAmounts();
			mConstructionCosts.add(ResourceTypeList.find<Metal>(), 1);

			// Visual properties.
			this.mIcon = this.loadIcon();

			// Resource consumption and production.
			this.mResourceConsumption = new List<ResourceType>();
			// Ore is the single consumed input.
			this.mResourceConsumption.Add(ResourceTypeList.find<Ore>());
			this.addResourceProduction<Metal>();
			this.mEmbeddedResourceCount = 3;
			this.mResourceProductionPeriod = GameplayConstants.MetalProductionTime;
			this.mPowerGeneration = -1000;
			this.mFlags = 1572904;
			this.mOperatorSpecialization = SpecializationList.find<Worker>();
			this.addUsageAnimation(CharacterAnimationType.WorkStanding);
			this.initStrings();
		}
	}
}
