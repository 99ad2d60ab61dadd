/*
 * Starts InteractionCombat against a target that is alive, not isKo and an enemy. Armed characters
 * engage within 10 units, but unarmed ones only within 1.5, so an unarmed character 5 units away
 * gets false.
 */
using UnityEngine;

namespace Planetbase
{
	public class AiRuleCombat : AiTargetRule
	{
		public override bool update(Character character)
		{
			Character target = character.getTargetCharacter();
			if((target != null) && !target.isDead() && target.isEnemy(character))
			{
				float distance = (target.getPosition() - character.getPosition()).magnitude;
				if(!target.isKo() && !target.isDead())
				{
					if((distance < GameplayConstants.GunRange) && character.hasStatusFlag(Character.StatusFlagArmed))
					{
						Interaction.create<InteractionCombat>(character, target);
						return true;
					}
					else if(distance < GameplayConstants.FightRange)
					{
						Interaction.create<InteractionCombat>(character, target);
						return true;
					}
				}
			}
			return false;
		}
	}
}
