/*
 * An armed character whose specialization is no longer combating releases its weapon;
 * the rule always returns false, so it never counts as having acted.
 */
using UnityEngine;

namespace Planetbase
{
	/** Armed characters will unarm once security has been suspended. */
	public class AiRuleReleaseWeapon : AiRule
	{
		public override bool update(Character character)
		{
			if(character.hasStatusFlag(Character.StatusFlagArmed) && !Singleton<SecurityManager>.getInstance().isSpecializationCombating(character.getSpecialization()))
			{
				character.releaseWeapon();
			}
			
			return false;
		}
	}
}
