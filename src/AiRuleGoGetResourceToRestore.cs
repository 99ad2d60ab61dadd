/*
 * A fit restorer with empty hands takes the patient from findRestoreable and fetches
 * the resource that patient needs, passing the patient to goGetResource. When no resource is
 * needed, the rule returns false and AiRuleGoRestore can send the character straight to the
 * patient.
 */
using UnityEngine;

namespace Planetbase
{
	/** Character will go get the resource to stabilize another character. */
	public class AiRuleGoGetResourceToRestore : AiRule
	{
		/** @copydoc AiRule.update */
		public override bool update(Character character)
		{
			if(character.isFitForWork() && character.hasFlag(Specialization.FlagRestorer))
			{
				Character restoreableCharacter = Character.findRestoreable(character);
				if(restoreableCharacter != null)
				{
					// Go get the resources to treat the character.
					ResourceType medicalResourceType = restoreableCharacter.getRestoringResource();
					if((medicalResourceType != null) && !character.isLoaded())
					{
						return goGetResource(character, medicalResourceType, restoreableCharacter);
					}
				}
			}

			return false;
		}
	}
}
