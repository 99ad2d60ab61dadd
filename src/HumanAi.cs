/*
 * Builds the two rule lists for human characters, mIdleRules and mTargetRules. Both are filled
 * once in the constructor in a fixed sequence, with survival rules inserted through helpers shared
 * with VisitorAi. The result is handed out as a lazily created shared instance through
 * getInstance. The position of each rule in its list is the only ordering expressed here, so
 * moving an Add line changes where that rule sits relative to the others.
 */
using System.Collections.Generic;

namespace Planetbase
{
    // Default AI for humans
    public class HumanAi : BaseAi
    {
        private static HumanAi mHumanAi; // Instance of singleton-like class
        
        public HumanAi()
        {
            mIdleRules = new List<AiRule>();
            mTargetRules = new List<AiTargetRule>();
            
            // Fight and defence
            mIdleRules.Add(new AiRuleGoGetWeapon());
            // Attacking an intruder is listed before fleeing one, and both come after fetching a
            // weapon.
            mIdleRules.Add(new AiRuleGoAttackIntruder());
            mIdleRules.Add(new AiRuleFleeIntruder());
            
            // Maintenance
            mIdleRules.Add(new AiRuleReleaseWeapon());
            mIdleRules.Add(new AiRuleGoEmergencyRepair());
            // Shared helper, also called by VisitorAi. It is called at this exact point of the
            // sequence, between emergency repair and emergency food maintenance.
            addHumanSurvivalRules();
            mIdleRules.Add(new AiRuleGoEmergencyFoodMaintenance());
            
            // Resource transportation
            mIdleRules.Add(new AiRuleGoLoadResourcesToTrade());
            mIdleRules.Add(new AiRuleGoTradeLoadedResources());

            // Priority task
            mIdleRules.Add(new AiRuleGoBuild());

            
            // Idle timer rules
            mIdleRules.Add(new AiRuleGoRelax(IndicatorLevel.VeryLow)); // Morale used up

            // Forces of nature
            mIdleRules.Add(new AiRuleGoGetResourceToRepair());
            // Repair comes after fetching the resource needed to repair, and the same pairing is
            // used for restoring just below.
            mIdleRules.Add(new AiRuleGoRepair());

            // Manual labour
            mIdleRules.Add(new AiRuleGoGetResourceToRestore());
            mIdleRules.Add(new AiRuleGoRestore());
            // AiRuleGoMine and AiRuleGoOperate appear more than once with different Priority
            // arguments. HighPriorityOnly comes here, with EmptyOnly and All further down, so the
            // narrower variants sit earlier in the list than the broader ones.
            mIdleRules.Add(new AiRuleGoMine(AiRule.Priority.HighPriorityOnly));
            mIdleRules.Add(new AiRuleGoOperate(AiRule.Priority.HighPriorityOnly));

            // Construction
            mIdleRules.Add(new AiRuleGoGetConstructionMaterials());
            mIdleRules.Add(new AiRuleGoDeliverConstructionMaterials());

            // Carring things
            mIdleRules.Add(new AiRuleGoLoadResourcesForTransformers());
            mIdleRules.Add(new AiRuleGoFillTransformers());

            // Drinking and restoring morale
            mIdleRules.Add(new AiRuleGoGetResourceToConsume<AlcoholicDrink>(CharacterIndicator.Morale, IndicatorLevel.Suboptimal));
            // Uses the same Suboptimal morale threshold as the drink rule just before it, which
            // stays ahead of relaxing. The VeryLow relax rule sits much earlier in the list.
            mIdleRules.Add(new AiRuleGoRelax(IndicatorLevel.Suboptimal)); // Morale lowish
            
            // Extra work
            mIdleRules.Add(new AiRuleGoMine(AiRule.Priority.EmptyOnly));
            mIdleRules.Add(new AiRuleGoOperate(AiRule.Priority.All));
            mIdleRules.Add(new AiRuleGoMine(AiRule.Priority.All));

            // Storing resources is listed after every mining and operating variant.
            mIdleRules.Add(new AiRuleGoLoadResourcesToStore());
            mIdleRules.Add(new AiRuleGoStoreLoadedResources());

            // Unburden
            mIdleRules.Add(new AiRuleDropResource());

            // Go back to colony once tasks have been completed
            mIdleRules.Add(new AiRuleGoInterior());
            mIdleRules.Add(new AiRuleGetOutOfTheWay());
            mIdleRules.Add(new AiRuleWanderInterior());

            // Target rules
            mTargetRules.Add(new AiRulePickUpWeapon());
            mTargetRules.Add(new AiRuleCombat());
            // Target-side counterpart of the survival helper, placed after combat and before
            // trading.
            addHumanSurvivalTargetRules();
            mTargetRules.Add(new AiRuleTrade());
            mTargetRules.Add(new AiRuleRepair());
            mTargetRules.Add(new AiRuleRestore());
            mTargetRules.Add(new AiRuleOperate());
            mTargetRules.Add(new AiRuleStoreResource());
            mTargetRules.Add(new AiRuleEmbedResource());
            mTargetRules.Add(new AiRuleMine());
            mTargetRules.Add(new AiRuleDropConstructionMaterials());
            mTargetRules.Add(new AiRuleBuild());
            mTargetRules.Add(new AiRuleRelax());
            // AiRuleSetIdle is the last target rule, as it also is in IntruderAi and VisitorAi.
            mTargetRules.Add(new AiRuleSetIdle());
        }
        
        /** Gets singleton like instance. */
        public static HumanAi getInstance()
        {
            // Create instance if needed
            if (mHumanAi == null)
            {
                // Created on the first call and reused afterwards. The constructor stays public,
                // so separate instances can still be built.
                mHumanAi = new HumanAi();
            }
            
            return mHumanAi;
        }
    }
}
