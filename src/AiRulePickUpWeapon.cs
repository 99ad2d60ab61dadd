/*
 * Arms an empty-handed, unarmed character of a combat specialization whose target is an
 * undestroyed Weapon resource lying Idle or Stored. An embedded weapon is first extracted from its
 * container; then the character gets the Armed flag and the resource is destroyed.
 */
using System;

namespace Planetbase
{
	public class AiRulePickUpWeapon : AiTargetRule
	{
		public override bool update(Character character)
		{
			Resource resource = character.getTargetResource();
			if((resource != null) && resource.hasFlag(Resource.Flags.Weapon) && !resource.isDestroyed() &&
				!character.isLoaded() &&
				Singleton<SecurityManager>.getInstance().isSpecializationCombating(character.getSpecialization()) &&
				!character.hasStatusFlag(Character.StatusFlagArmed))
			{
				if((resource.getState() == Resource.State.Idle) || (resource.getState() == Resource.State.Stored))
				{
					if(resource.isEmbedded())
					{
						resource.getContainer().extract(resource);
					}
					character.setArmed(true);
					resource.destroy();
					return true;
				}
			}
			return false;
		}
	}
}
