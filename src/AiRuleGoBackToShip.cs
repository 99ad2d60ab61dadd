/*
 * A Human that is not low on status and has no condition heads for its owned ship once that ship
 * is available; any other character gets false.
 */
using UnityEngine;

namespace Planetbase
{
	/** Healthy characters will go back to their own ship when it is available. */
	public class AiRuleGoBackToShip : AiRule
	{
		public override bool update(Character character)
		{
			if(!character.isLowStatus() && (character.getCondition() == null))
			{
				Human human = character as Human;
				if((human != null) && human.isOwnedShipAvailable())
				{
					return goTarget(character, new Target(human.getOwnedShip()));
				}
			}
			
			return false;
		}
	}
}
