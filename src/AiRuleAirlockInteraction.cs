/*
 * Starts an airlock passage when the target is an operational airlock with fewer than 5
 * interactions. A character in the interior exits, and any other character enters. Returns true
 * only in that case.
 */
using System;

namespace Planetbase
{
	public class AiRuleAirlockInteraction : AiTargetRule
	{
		public override bool update(Character character)
		{
			Construction airlock = character.getTargetConstruction();
			if((airlock != null) && airlock.hasFlag(ModuleType.FlagAirlock) && airlock.isOperational() && (airlock.getInteractionCount() < GameplayConstants.MaxAirlockInteractions))
			{
				if(character.getLocation() == Location.Interior)
				{
					Interaction.create<InteractionAirlockExit>(character, airlock);
				}
				else
				{
					Interaction.create<InteractionAirlockEnter>(character, airlock);
				}
				return true;
			}
			return false;
		}
	}
}
