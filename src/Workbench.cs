/*
 * Medic-operated bench that consumes MedicinalPlants from MedicinalPad and makes MedicalSupplies
 * with period 180. It keeps two embedded resources and uses a seated work animation.
 */
using UnityEngine;

namespace Planetbase
{
	public class Workbench : ComponentType
	{
		public Workbench() : base()
		{
			mConstructionCosts = new ResourceAmounts();
			mConstructionCosts.add(TypeList<ResourceType,ResourceTypeList>.find<Bioplastic>(), 1);
			// A new list replaces the base one, so Bioplastic serves both as the building cost and
			// as the second input.
			mResourceConsumption = new System.Collections.Generic.List<ResourceType>();
			mResourceConsumption.Add(TypeList<ResourceType,ResourceTypeList>.find<MedicinalPlants>());
			mResourceConsumption.Add(TypeList<ResourceType,ResourceTypeList>.find<Bioplastic>());
			addResourceProduction<MedicalSupplies>();
			mResourceProductionPeriod = 3 * 60;
			mEmbeddedResourceCount = 2;
			mOperatorSpecialization = TypeList<Specialization,SpecializationList>.find<Medic>();
			mIcon = loadIcon();
			addUsageAnimation(CharacterAnimationType.WorkSeated, CharacterProp.Count, CharacterProp.Count);
			// Flags are OR'd onto the base constructor's: high-priority repair, external access,
			// corridor facing and uncovered head.
			mFlags |= (FlagHighPriorityRepair | FlagRequiresExternalAccess | FlagFaceCorridor | FlagRequiresUncoveredHead);
			mRadius = 1.25f;
			
			initStrings();
		}
	}
}
