/*
 * Sets up guard rules and shares one lazily created instance. Weapon and intruder rules come
 * before the addHumanSurvivalRules entries, and later idle choices are operating, getting an
 * AlcoholicDrink when Morale is Suboptimal, and relaxing. On the target side, AiRulePickUpWeapon
 * precedes the survival target rules, and AiRuleCombat follows them.
 */
using System.Collections.Generic;

namespace Planetbase
{
	public class GuardAi : BaseAi
	{
		private static GuardAi mGuardAi;

		public GuardAi()
		{
			mIdleRules = new List<AiRule>();
			mTargetRules = new List<AiTargetRule>();

			mIdleRules.Add(new AiRuleGoGetWeapon());
			mIdleRules.Add(new AiRuleGoAttackIntruder());
			addHumanSurvivalRules();
			mIdleRules.Add(new AiRuleGoOperate(AiRule.Priority.HighPriorityOnly));
			mIdleRules.Add(new AiRuleGoOperate(AiRule.Priority.All));
			mIdleRules.Add(new AiRuleGoGetResourceToConsume<AlcoholicDrink>(CharacterIndicator.Morale, IndicatorLevel.Suboptimal));
			mIdleRules.Add(new AiRuleGoRelax(IndicatorLevel.Suboptimal));
			mIdleRules.Add(new AiRuleGoInterior());
			mIdleRules.Add(new AiRuleWanderInterior());

			mTargetRules.Add(new AiRulePickUpWeapon());
			addHumanSurvivalTargetRules();
			mTargetRules.Add(new AiRuleCombat());
			mTargetRules.Add(new AiRuleOperate());
			mTargetRules.Add(new AiRuleRelax());
			mTargetRules.Add(new AiRuleSetIdle());
		}

		public static GuardAi getInstance()
		{
			if(mGuardAi == null)
			{
				mGuardAi = new GuardAi();
			}
			return mGuardAi;
		}
	}
}
