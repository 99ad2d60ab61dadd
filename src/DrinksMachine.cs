/*
 * Turns Vegetables into AlcoholicDrink for the bar tables, with production period 60, three
 * embedded resources and a corridor-facing flag.
 */
using UnityEngine;

namespace Planetbase
{
	public class DrinksMachine : ComponentType
	{
		public DrinksMachine() : base()
		{
			mConstructionCosts = new ResourceAmounts();
			mConstructionCosts.add(TypeList<ResourceType,ResourceTypeList>.find<Bioplastic>(), 1);
			// A fresh list replaces whatever consumption list the base constructor left, so
			// Vegetables is the only input.
			mResourceConsumption = new System.Collections.Generic.List<ResourceType>();
			mResourceConsumption.Add(TypeList<ResourceType,ResourceTypeList>.find<Vegetables>());
			addResourceProduction<AlcoholicDrink>();
			mEmbeddedResourceCount = 3;
			mResourceProductionPeriod = 60;
			mPowerGeneration = -500;
			mWaterGeneration = -250;
			mIcon = loadIcon();
			mRadius = 0.9f;
			mFlags |= FlagFaceCorridor;
			
			initStrings();
		}
	}
}
