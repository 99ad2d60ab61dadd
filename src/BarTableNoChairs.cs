/*
 * Bar table without chairs: up to four drinkers stand around it and consume the AlcoholicDrink
 * made by DrinksMachine. Building it takes one Bioplastic, and users need uncovered heads.
 */
using UnityEngine;

namespace Planetbase
{
	/*
	Table where people can drink standing.
	*/
	public class BarTableNoChairs : ComponentType
	{
		public BarTableNoChairs() : base()
		{
			mConstructionCosts = new ResourceAmounts();
			mConstructionCosts.add(TypeList<ResourceType,ResourceTypeList>.find<Bioplastic>(), 1);
			mIcon = loadIcon();
			mMaxUsers = 4;
			addUsageAnimation(CharacterAnimationType.Idle, CharacterProp.Count, CharacterProp.Count);
			mConsumedResource = TypeList<ResourceType,ResourceTypeList>.find<AlcoholicDrink>();
			mRadius = 1.0f;
			mFlags |= FlagRequiresUncoveredHead;
			
			initStrings();
		}
	}
}
