/*
 * Builds the rule lists for constructor characters and shares one instance, created on the first
 * getInstance call. Idle rules are listed from emergency and self repair, through building,
 * material supply and repair, to dropping loads, going inside and wandering. The target list
 * starts with airlock use.
 */
using System.Collections.Generic;

namespace Planetbase
{
	public class ConstructorAi : BaseAi
	{
		private static ConstructorAi mConstructorAi;

		public ConstructorAi()
		{
			mIdleRules = new List<AiRule>();
			mTargetRules = new List<AiTargetRule>();

			mIdleRules.Add(new AiRuleGoEmergencyRepair());
			mIdleRules.Add(new AiRuleGoSelfRepair());
			mIdleRules.Add(new AiRuleGoBuild());
			mIdleRules.Add(new AiRuleGoGetConstructionMaterials());
			mIdleRules.Add(new AiRuleGoDeliverConstructionMaterials());
			mIdleRules.Add(new AiRuleGoGetResourceToRepair());
			mIdleRules.Add(new AiRuleGoRepair());
			mIdleRules.Add(new AiRuleDropResource());
			mIdleRules.Add(new AiRuleGoInterior());
			mIdleRules.Add(new AiRuleGetOutOfTheWay());
			mIdleRules.Add(new AiRuleWanderInterior());

			mTargetRules.Add(new AiRuleAirlockInteraction());
			mTargetRules.Add(new AiRuleDropConstructionMaterials());
			mTargetRules.Add(new AiRuleSelfRestore());
			mTargetRules.Add(new AiRuleBuild());
			mTargetRules.Add(new AiRuleLoadResource());
			mTargetRules.Add(new AiRuleRepair());
			// AiRuleSetIdle, whose update always returns true, is listed last.
			mTargetRules.Add(new AiRuleSetIdle());
		}

		public static ConstructorAi getInstance()
		{
			if(mConstructorAi == null)
			{
				mConstructorAi = new ConstructorAi();
			}
			return mConstructorAi;
		}
	}
}
