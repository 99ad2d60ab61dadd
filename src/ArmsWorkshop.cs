/*
 * Defines the gun factory as a component type. Its constructor fills the inherited fields with a
 * one-Metal build cost, three consumed inputs (Metal, Bioplastic and Semiconductors), a Gun output
 * over GunProductionTime, an Engineer operator and a standing work animation. initStrings runs
 * last, after everything else is set.
 */
using System.Collections.Generic;

namespace Planetbase
{
	/*! A factory that produces guns. */
	public class ArmsWorkshop : ComponentType
	{
		public ArmsWorkshop()
		{
			mConstructionCosts = new ResourceAmounts();
			mConstructionCosts.add(ResourceTypeList.find<Metal>(), 1);

			// Visual properties.
			this.mIcon = this.loadIcon();

			// Resource consumption and production
			this.mResourceConsumption = new List<ResourceType>();
			this.mResourceConsumption.Add(ResourceTypeList.find<Metal>());
			this.mResourceConsumption.Add(ResourceTypeList.find<Bioplastic>());
			this.mResourceConsumption.Add(ResourceTypeList.find<Semiconductors>());
			this.addResourceProduction<Gun>();
			this.mEmbeddedResourceCount = 3;
			// Negative, like the power value of every other factory in these files.
			this.mPowerGeneration = -500;
			this.mResourceProductionPeriod = GameplayConstants.GunProductionTime;

			// Other properties.
			this.mFlags = 9437224;
			this.mOperatorSpecialization = SpecializationList.find<Engineer>();
			this.addUsageAnimation(CharacterAnimationType.WorkStanding);
			this.initStrings();
		}
	}
}
