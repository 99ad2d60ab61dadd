/*
 * Standalone pad that grows MedicinalPlants with no subtype. It uses the same cost, 540 production
 * period, 720 decay, resource draw, Biologist operator and 0.875 radius as the vegetable pads, but
 * a white icon.
 */
using UnityEngine;

namespace Planetbase
{
	public class MedicinalPad : ComponentType
	{
		public MedicinalPad() : base()
		{
			mConstructionCosts = new ResourceAmounts();
			mConstructionCosts.add(TypeList<ResourceType,ResourceTypeList>.find<Bioplastic>(), 1);
			addResourceProduction<MedicinalPlants>(ResourceSubtype.None);
			mResourceProductionPeriod = 3 * 60 * 3;
			// "Pad" is stripped from the type name, so MedicinalPad yields PrefabPadMedicinal.
			mPrefabName = "PrefabPad" + GetType().Name.Replace("Pad", string.Empty);
			addUsageAnimation(CharacterAnimationType.WorkPadHigh, CharacterProp.Count, CharacterProp.Count);
			addUsageAnimation(CharacterAnimationType.TakeNotes, CharacterProp.Pad, CharacterProp.Count);
			mConditionDecayTime = 3 * 60 * 4;
			mPowerGeneration = -500;
			mWaterGeneration = -250;
			mOperatorSpecialization = TypeList<Specialization,SpecializationList>.find<Biologist>();
			mRadius = 0.875f;
			mIcon = loadIcon(Color.white);
			mHeight = 1f;
			mFlags |= (FlagAutoAnchor);
			mRepairTime = 3 * 60;
			initStrings();
		}
	}
}
