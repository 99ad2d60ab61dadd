/*
 * Seats up to four eaters, each consuming a Meal while seated with fork and knife. Users must have
 * their heads uncovered, and building it takes two Bioplastic.
 */
using UnityEngine;

namespace Planetbase
{
	/*
	Table where people can eat.
	*/
	public class Table : ComponentType
	{
		public Table() : base()
		{
			mConstructionCosts = new ResourceAmounts();
			mConstructionCosts.add(TypeList<ResourceType,ResourceTypeList>.find<Bioplastic>(), 2);
			mConsumedResource = TypeList<ResourceType,ResourceTypeList>.find<Meal>();
			mIcon = loadIcon();
			mMaxUsers = 4;
			addUsageAnimation(CharacterAnimationType.EatSeated, CharacterProp.Fork, CharacterProp.Knife);
			mRadius = 1.25f;
			mFlags |= FlagRequiresUncoveredHead;
			
			initStrings();
		}
	}
}
