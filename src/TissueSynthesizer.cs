/*
 * Biologist-operated machine that makes Vitromeat in Chicken, Beef and Pork subtypes, the meats
 * used by MealMaker's recipes. Its production period is 3 * 60 + 30 = 210, with condition decay
 * 720, repair time 180 and wall separation 0.6.
 */
using UnityEngine;

namespace Planetbase
{
	public class TissueSynthesizer : ComponentType
	{
		public TissueSynthesizer() : base()
		{
			mConstructionCosts = new ResourceAmounts();
			mConstructionCosts.add(TypeList<ResourceType,ResourceTypeList>.find<Bioplastic>(), 1);
			addResourceProduction<Vitromeat>(ResourceSubtype.Chicken);
			addResourceProduction<Vitromeat>(ResourceSubtype.Beef);
			addResourceProduction<Vitromeat>(ResourceSubtype.Pork);
			mResourceProductionPeriod = 3 * 60 + 30;
			mOperatorSpecialization = TypeList<Specialization,SpecializationList>.find<Biologist>();
			mEmbeddedResourceCount = 3;
			mConditionDecayTime = 3 * 60 * 4;
			mPowerGeneration = -500;
			mWaterGeneration = -250;
			mIcon = loadIcon();
			addUsageAnimation(CharacterAnimationType.WorkStanding, CharacterProp.Count, CharacterProp.Count);
			// The flags are OR'd in as a raw number onto those the base constructor set.
			mFlags |= 1179936;
			mRadius = 0.8f;
			mWallSeparation = 0.6f;
			mRepairTime = 3 * 60;
			
			initStrings();
		}
	}
}
