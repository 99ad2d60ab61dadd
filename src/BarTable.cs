/*
 * Seats up to three drinkers, who consume the AlcoholicDrink made by DrinksMachine with a seated
 * drinking animation. Building it takes one Bioplastic, and users need uncovered heads.
 */
using UnityEngine;

namespace Planetbase
{
	/*
	Table where people can drink.
	*/
	public class BarTable : ComponentType
	{
		public BarTable() : base()
		{
			mConstructionCosts = new ResourceAmounts();
			mConstructionCosts.add(TypeList<ResourceType,ResourceTypeList>.find<Bioplastic>(), 1);
			mIcon = loadIcon();
			mMaxUsers = 3;
			addUsageAnimation(CharacterAnimationType.DrinkSeated, CharacterProp.Count, CharacterProp.Count);
			mConsumedResource = TypeList<ResourceType,ResourceTypeList>.find<AlcoholicDrink>();
			mRadius = 1.0f;
			mFlags |= FlagRequiresUncoveredHead;
			
			initStrings();
		}
	}
}
