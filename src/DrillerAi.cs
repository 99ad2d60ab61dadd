/*
 * Sets up driller rules and shares one lazily created instance. AiRuleGoMine is added twice, first
 * for high-priority work only and then for all work, between self repair and going inside.
 * AiRuleSetIdle closes the target list.
 */
using System.Collections.Generic;

namespace Planetbase
{
	public class DrillerAi : BaseAi
	{
		private static DrillerAi mDrillerAi;

		public DrillerAi()
		{
			mIdleRules = new List<AiRule>();
			mTargetRules = new List<AiTargetRule>();

			mIdleRules.Add(new AiRuleGoSelfRepair());
			mIdleRules.Add(new AiRuleGoMine(AiRule.Priority.HighPriorityOnly));
			mIdleRules.Add(new AiRuleGoMine(AiRule.Priority.All));
			mIdleRules.Add(new AiRuleGoInterior());
			mIdleRules.Add(new AiRuleWanderInterior());

			mTargetRules.Add(new AiRuleAirlockInteraction());
			mTargetRules.Add(new AiRuleMine());
			mTargetRules.Add(new AiRuleSelfRestore());
			mTargetRules.Add(new AiRuleSetIdle());
		}

		public static DrillerAi getInstance()
		{
			if(mDrillerAi == null)
			{
				mDrillerAi = new DrillerAi();
			}
			return mDrillerAi;
		}
	}
}
