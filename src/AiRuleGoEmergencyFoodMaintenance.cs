/*
 * When the colony is low on food, a character whose specialization is a food maintainer and who can build
 * heads for a damaged component matching that specialization, and the rule returns goTarget's
 * result.
 */
using UnityEngine;

namespace Planetbase
{
	/** Specialized characters look for damaged components to fix when the colony is low on food. */
	public class AiRuleGoEmergencyFoodMaintenance : AiRule
	{
		/** @copydoc AiRule.update */
		public override bool update(Character character)
		{
			// The food check comes last, so it is evaluated only for characters that already pass
			// the specialization and build checks.
			if(character.getSpecialization().hasFlag(Specialization.FlagFoodMaintainer) && canBuild(character) && Singleton<Colony>.getInstance().isLowOnFood())
			{
				ConstructionComponent target = ConstructionComponent.findDamaged(character, character.getSpecialization());
				if(target != null)
				{
					return goTarget(character, target, null, Location.Unknown);
				}
			}

			return false;
		}
	}
}
