/*
 * Abstract base for the vegetable-only pads. It sets a cost of one Bioplastic, a Biologist
 * operator, production period 540, condition decay 720 and negative power and water generation.
 * Its radius is shared with the starchy pads through Radius.
 */
using UnityEngine;

namespace Planetbase
{
	public abstract class VegetablePad : ComponentType
	{
		/* SECTION: constants */
		
		public const float		Radius = 0.875f;
		
		/* !SECTION: constants */
		
		public VegetablePad() : base()
		{
			mConstructionCosts = new ResourceAmounts();
			mConstructionCosts.add(ResourceTypeList.BioplasticInstance, 1);
			mResourceProductionPeriod = 3 * 60 * 3;
			// GetType returns the concrete subclass, so TomatoPad gives PrefabPadTomato.
			mPrefabName = "PrefabPad" + GetType().Name.Replace("Pad", string.Empty);
			mConditionDecayTime = 3 * 60 * 4;
			mPowerGeneration = -500;
			mWaterGeneration = -250;
			mOperatorSpecialization = TypeList<Specialization,SpecializationList>.find<Biologist>();
			mRadius = Radius;
			mIcon = loadIcon(TypeList<ResourceType,ResourceTypeList>.find<Vegetables>().getStatsColor());
			mHeight = 1f;
			mFlags |= (FlagAutoAnchor);
			mTooltip = StringList.get("tooltip_vegetable_pad") + "\n";
			mRepairTime = 3 * 60;
			initStrings();
		}
	}
}
