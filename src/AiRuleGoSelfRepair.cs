/*
 * A character with empty hands whose Condition indicator is suboptimal walks to a free component
 * found with the repair flag, and the rule returns goTarget's result; otherwise it returns false.
 */
using UnityEngine;

namespace Planetbase
{
	/** Characters with suboptimal condition will go and repair themselves. */
	public class AiRuleGoSelfRepair : AiRule
	{
		/** @copydoc AiRule.update */
		public override bool update(Character character)
		{
			if(!character.isLoaded() && character.isStatusSuboptimal(CharacterIndicator.Condition))
			{
				ConstructionComponent target = ConstructionComponent.findFree(character, ComponentType.FlagRepair);
				if(target != null)
				{
					return goTarget(character, target, null, Location.Unknown);
				}
			}

			return false;
		}
	}
}
