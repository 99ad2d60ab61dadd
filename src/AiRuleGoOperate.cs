/*
 * Sends a character that can work to an unoperated component matching its specialization, passing
 * true to findUnoperated only when the rule was built with HighPriorityOnly.
 */
using UnityEngine;

namespace Planetbase
{
	/** Characters that can work will try to find components that need operating and go to them. */
	public class AiRuleGoOperate : AiRule
	{
		private Priority mPriority;

		public AiRuleGoOperate(Priority priority)
		{
			mPriority = priority;
		}

		/** @copydoc AiRule.update */
		public override bool update(Character character)
		{
			if(canWork(character))
			{
				ConstructionComponent target = ConstructionComponent.findUnoperated(character, character.getSpecialization(), mPriority==Priority.HighPriorityOnly);
				
				if(target != null)
				{
					// Go operate.
					Transform anchorPoint = target.getAnchorPoint(-1);
					// Components with an anchor point are approached at its position and rotation;
					// otherwise the component itself is the target.
					if(anchorPoint != null)
					{
						return goTarget(character, new Target(target, anchorPoint.position, anchorPoint.rotation));
					}
					else
					{
						return goTarget(character, target);
					}
				}
			}
			
			return false;
		}
	}
}
