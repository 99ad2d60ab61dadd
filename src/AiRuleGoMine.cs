/*
 * Sends a miner that can work and has mine priority to a mine module, but only
 * while going outside is allowed. Characters already outside walk straight to the mine, while
 * those inside are routed through goToBestAirlock.
 */
using UnityEngine;

namespace Planetbase
{
	/** Characters that can mine will try to find stuff that needs mining and go to it. */
	public class AiRuleGoMine : AiRule
	{
		private Priority mPriority;

		public AiRuleGoMine(Priority priority)
		{
			mPriority = priority;
		}

		/** @copydoc AiRule.update */
		public override bool update(Character character)
		{
			if(character.hasFlag(Specialization.FlagMiner) && canWork(character) &&
				hasMinePriority(character) && Singleton<SecurityManager>.getInstance().isGoingOutsideAllowed())
			{
				// EmptyOnly passes 0 to findMine; other priorities pass the mine type's max users
				// minus one, e.g. 2 for a max of 3. Only HighPriorityOnly sets findMine's boolean
				// argument.
				int maxUsers = mPriority != Priority.EmptyOnly ? TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeMine>().getMaxUsers()-1 : 0;
				Module mineModule = Module.findMine(character, mPriority==Priority.HighPriorityOnly, maxUsers);
				if(mineModule != null)
				{
					// Go to mine. Since we start inside, we need an airlock path, if we're outside, we can walk directly.
					if(character.getLocation() == Location.Exterior)
					{
						character.startWalking(mineModule);
						return true;
					}
					else
					{
						return goToBestAirlock(character, mineModule);
					}
				}
			}
			
			return false;
		}
	}
}
