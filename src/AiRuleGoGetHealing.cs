/*
 * A character with empty hands that has suboptimal health or any condition at all goes to a free
 * component found with the heal flag; a condition alone is enough, even at full health.
 */
using UnityEngine;

namespace Planetbase
{
	/** Characters will go get healed if they need it. */
	public class AiRuleGoGetHealing : AiRule
	{
		/** @copydoc AiRule.update */
		public override bool update(Character character)
		{
			if(!character.isLoaded())
			{
				if(character.isStatusSuboptimal(CharacterIndicator.Health) || (character.getCondition() != null))
				{
					ConstructionComponent target = ConstructionComponent.findFree(character, ComponentType.FlagHeal);
					if(target != null)
					{
						return goTarget(character, target, null, Location.Unknown);
					}
				}
			}

			return false;
		}
	}
}
