using System.Collections.Generic;

namespace Planetbase
{
	// Base of the character AIs. An idle character tries the idle rules in order until one gives it
	// something to do; a character that reaches its target tries the target rules in order until one
	// acts on it. The rules set here are the ones of the carrier bots, which BotAi keeps; the other AIs
	// replace them with their own lists.
	public abstract class BaseAi
	{
		protected List<AiRule> mIdleRules;
		protected List<AiTargetRule> mTargetRules;

		protected BaseAi()
		{
			mIdleRules = new List<AiRule>();
			mTargetRules = new List<AiTargetRule>();

			// Maintenance
			mIdleRules.Add(new AiRuleGoSelfRepair());

			// Resource transportation
			mIdleRules.Add(new AiRuleGoLoadResourcesToTrade());
			mIdleRules.Add(new AiRuleGoTradeLoadedResources());
			mIdleRules.Add(new AiRuleGoGetConstructionMaterials());
			mIdleRules.Add(new AiRuleGoDeliverConstructionMaterials());
			mIdleRules.Add(new AiRuleGoLoadResourcesForTransformers());
			mIdleRules.Add(new AiRuleGoFillTransformers());
			mIdleRules.Add(new AiRuleGoLoadResourcesToStore());
			mIdleRules.Add(new AiRuleGoStoreLoadedResources());
			mIdleRules.Add(new AiRuleDropResource());

			// Go back to colony once tasks have been completed
			mIdleRules.Add(new AiRuleGoInterior());
			mIdleRules.Add(new AiRuleGetOutOfTheWay());
			mIdleRules.Add(new AiRuleWanderInterior());

			// Target rules
			mTargetRules.Add(new AiRuleAirlockInteraction());
			mTargetRules.Add(new AiRuleSelfRestore());
			mTargetRules.Add(new AiRuleTrade());
			mTargetRules.Add(new AiRuleLoadResource());
			mTargetRules.Add(new AiRuleStoreResource());
			mTargetRules.Add(new AiRuleEmbedResource());
			mTargetRules.Add(new AiRuleDropConstructionMaterials());
			mTargetRules.Add(new AiRuleSetIdle());
		}

		// Healing, eating, drinking and sleeping, in this order.
		protected void addHumanSurvivalRules()
		{
			mIdleRules.Add(new AiRuleGoGetHealing());
			mIdleRules.Add(new AiRuleGoConsumeResource());
			mIdleRules.Add(new AiRuleGoDrink(IndicatorLevel.Low));
			mIdleRules.Add(new AiRuleGoGetResourceToConsume<Meal>(CharacterIndicator.Nutrition, IndicatorLevel.Low));
			mIdleRules.Add(new AiRuleGoSleep(IndicatorLevel.Low));
		}

		// Going through airlocks, picking resources up, and the interactions that restore the needs.
		protected void addHumanSurvivalTargetRules()
		{
			mTargetRules.Add(new AiRuleAirlockInteraction());
			mTargetRules.Add(new AiRuleLoadResource());
			mTargetRules.Add(new AiRuleGetHealing());
			mTargetRules.Add(new AiRuleConsumeResource());
			mTargetRules.Add(new AiRuleDrink());
			mTargetRules.Add(new AiRuleSleep());
		}

		public void updateIdle(Character character)
		{
			for (int i = 0; i < mIdleRules.Count; ++i)
			{
				AiRule rule = mIdleRules[i];
				if (rule.update(character))
				{
					character.setCurrentAiRule(rule);
					return;
				}
			}

			character.setCurrentAiRule(null);
		}

		public void onTargetReached(Character character)
		{
			for (int i = 0; i < mTargetRules.Count; ++i)
			{
				if (mTargetRules[i].update(character))
				{
					return;
				}
			}

			character.setIdle();
		}
	}
}
