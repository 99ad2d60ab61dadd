/*
 * Sends an unloaded character whose specialization is combating toward the nearest detected
 * intruder. The search count and range grow for the security specialization and for an armed
 * character.
 */
using UnityEngine;
using System;

namespace Planetbase
{
	/** Characters will go to attack an intruder. */
	public class AiRuleGoAttackIntruder : AiRule
	{
		public override bool update(Character character)
		{
			if(!character.isLoaded() && Singleton<SecurityManager>.getInstance().isSpecializationCombating(character.getSpecialization()))
			{
				// Starts at 5 and 200, and each bonus adds 2 and 200; with both bonuses,
				// findNearestDetectedIntruder gets 9 and 600.
				int attackIndicatorCount = 5;
				float characterPredatorRange = 200.0f;
				if(character.getSpecialization().hasFlag(Specialization.FlagSecurity))
				{
					attackIndicatorCount += 2;
					characterPredatorRange += 200.0f;
				}
				if(character.hasStatusFlag(Character.StatusFlagArmed))
				{
					attackIndicatorCount += 2;
					characterPredatorRange += 200.0f;
				}
				Human target = Human.findNearestDetectedIntruder(character, attackIndicatorCount, characterPredatorRange);
				if(target != null)
				{
					Target moveTarget = new Target(target);
					
					// When armed the target radius falls between 7 and 8.5, otherwise
					// between 0.75 and 1.25, and it is chosen at random on each call.
					if(character.hasStatusFlag(Character.StatusFlagArmed))
					{
						moveTarget.setRadius(GameplayConstants.GunRange - UnityEngine.Random.Range(1.5f, 3.0f));
					}
					else
					{
						moveTarget.setRadius(GameplayConstants.FightRange - UnityEngine.Random.Range(0.25f, 0.75f));
					}
					
					return goTarget(character, moveTarget);
				}
			}
			
			return false;
		}
	}
}
