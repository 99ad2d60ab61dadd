using System.Collections.Generic;

namespace Planetbase
{
    /** Intruder AI. */
    public class IntruderAi : BaseAi
    {
        private static IntruderAi mIntruderAi; // Instance of singleton-like class

        public IntruderAi()
        {
            mIdleRules = new List<AiRule>();
            mTargetRules = new List<AiTargetRule>();

            // Fight
            mIdleRules.Add(new AiRuleGoAttackColonist());

            // Go around the colony
            mIdleRules.Add(new AiRuleGoInterior());
            mIdleRules.Add(new AiRuleWanderInterior());

            // Target rules
            mTargetRules.Add(new AiRuleAirlockInteraction());
            mTargetRules.Add(new AiRuleCombat());
            mTargetRules.Add(new AiRuleSetIdle());
        }

        /** Gets singleton like instance. */
        public static IntruderAi getInstance()
        {
            // Create instance if needed
            if (mIntruderAi == null)
            {
                mIntruderAi = new IntruderAi();
            }

            return mIntruderAi;
        }
    }
}
