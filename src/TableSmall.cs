/*
 * Two-seat version of the eating table: one Bioplastic, Meal consumed, seated fork-and-knife
 * animation and radius 1.0. Its extra flags are given as a raw number.
 */
using UnityEngine;

namespace Planetbase
{
	public class TableSmall : ComponentType
	{
		public TableSmall() : base()
		{
			mConstructionCosts = new ResourceAmounts();
			mConstructionCosts.add(TypeList<ResourceType,ResourceTypeList>.find<Bioplastic>(), 1);
			mConsumedResource = TypeList<ResourceType,ResourceTypeList>.find<Meal>();
			mIcon = loadIcon();
			mMaxUsers = 2;
			addUsageAnimation(CharacterAnimationType.EatSeated, CharacterProp.Fork, CharacterProp.Knife);
			mFlags |= 69206016;
			mRadius = 1.0f;
				
			initStrings();
		}
	}
}
