/*
 * Abstract base for the pads that also yield Starch. It repeats VegetablePad's costs and timings,
 * borrows VegetablePad.Radius, and takes its icon tint from Starch.
 */
using UnityEngine;

namespace Planetbase
{
	public abstract class VegetablePadStarchy : ComponentType
	{
		public VegetablePadStarchy() : base()
		{
			mConstructionCosts = new ResourceAmounts();
			mConstructionCosts.add(TypeList<ResourceType,ResourceTypeList>.find<Bioplastic>(), 1);
			mResourceProductionPeriod = 3 * 60 * 3;
			mConditionDecayTime = 3 * 60 * 4;
			mPowerGeneration = -500;
			mWaterGeneration = -250;
			mOperatorSpecialization = TypeList<Specialization,SpecializationList>.find<Biologist>();
			mRadius = VegetablePad.Radius;
			mIcon = loadIcon(TypeList<ResourceType,ResourceTypeList>.find<Starch>().getStatsColor());
		
			// Every "Pad" in the concrete class name is removed, so RicePad gives
			// PrefabPadStarchyRice.
			mPrefabName = "PrefabPadStarchy" + GetType().Name.Replace("Pad", string.Empty);
			mHeight = 1f;
			mFlags |= (FlagAutoAnchor);
			mTooltip = StringList.get("tooltip_vegetable_pad") + "\n";
			mRepairTime = 3 * 60;
			initStrings();
		}
	}
}
