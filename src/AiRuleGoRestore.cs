/*
 * Sends a fit restorer to the patient from findRestoreable, but only with the right
 * hands. They must be empty when the patient needs no resource, or hold an untraded resource of
 * exactly the required type.
 */
using UnityEngine;

namespace Planetbase
{
	/** Character will go restore the status of another character. */
	public class AiRuleGoRestore : AiRule
	{
		/** @copydoc AiRule.update */
		public override bool update(Character character)
		{
			if(character.isFitForWork() && character.hasFlag(Specialization.FlagRestorer))
			{
				Character restoreableCharacter = Character.findRestoreable(character);
				if(restoreableCharacter != null)
				{
					Resource characterResource = character.getLoadedResource();
					ResourceType medicalResourceType = restoreableCharacter.getRestoringResource();
					// Holding anything when no resource is needed, or holding a wrong or traded
					// resource, falls through to false.
					if((characterResource == null) && (medicalResourceType == null))
					{
						return goTarget(character, restoreableCharacter);
					}
					else if((medicalResourceType != null) && (characterResource != null) && (characterResource.getResourceType() == medicalResourceType) && !characterResource.isTraded())
					{
						return goTarget(character, restoreableCharacter);
					}
				}
			}
			
			return false;
		}
	}
}
