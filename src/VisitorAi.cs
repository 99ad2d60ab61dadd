/*
 * Builds the rule lists for visitors. The idle list holds the shared human survival rules,
 * drinking and relaxing at Suboptimal morale, returning to the ship, then moving indoors and
 * wandering. The target list mirrors this with survival, relaxing, entering the ship and finally
 * AiRuleSetIdle, and getInstance creates one shared instance on the first call.
 */
using System.Collections.Generic;

namespace Planetbase
{
    /** Visitor AI. */
    public class VisitorAi : BaseAi
    {
        private static VisitorAi mAi; // Instance of singleton-like class

        public VisitorAi()
        {
            mIdleRules = new List<AiRule>();
            mTargetRules = new List<AiTargetRule>();

            addHumanSurvivalRules();
            mIdleRules.Add(new AiRuleGoGetResourceToConsume<AlcoholicDrink>(CharacterIndicator.Morale, IndicatorLevel.Suboptimal));
            mIdleRules.Add(new AiRuleGoRelax(IndicatorLevel.Suboptimal)); // Morale lowish
            // Going back to the ship is listed after the morale rules and before the interior and
            // wander rules.
            mIdleRules.Add(new AiRuleGoBackToShip());
            mIdleRules.Add(new AiRuleGoInterior());
            mIdleRules.Add(new AiRuleWanderInterior());

            addHumanSurvivalTargetRules();
            mTargetRules.Add(new AiRuleRelax());
            mTargetRules.Add(new AiRuleEnterShip());
            mTargetRules.Add(new AiRuleSetIdle());
        }

        /** Gets singleton like instance. */
        public static VisitorAi getInstance()
        {
            // Create instance if needed
            if (mAi == null)
            {
                mAi = new VisitorAi();
            }

            return mAi;
        }
    }
}
