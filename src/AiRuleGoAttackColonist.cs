/*
 * A character with both status flags 1 and 2 moves toward the nearest standing colonist, with a
 * target radius of 8; otherwise the rule returns false.
 */
using UnityEngine;

namespace Planetbase
{
	/** Characters will try to attack any standing colonist. */
	public class AiRuleGoAttackColonist : AiRule
	{
		public override bool update(Character character)
		{
			if(character.hasStatusFlag(Character.StatusFlagArmed) && character.hasStatusFlag(Character.StatusFlagAggressive))
			{
				Colonist attackTarget = Colonist.findNearestStanding(character);
				if(attackTarget != null)
				{
					Target moveTarget = new Target(attackTarget);
					moveTarget.setRadius(8);
					return goTarget(character, moveTarget);
				}
			}
			
			return false;
		}
	}
}
