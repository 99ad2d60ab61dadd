/*
 * Starts a restoring interaction at the character's built target component when the character's
 * sleep status is suboptimal and the component's type restores sleep.
 */
using UnityEngine;

namespace Planetbase
{
    // Component that restores sleep status, i.e: bed.
    public class AiRuleSleep : AiTargetRule
    {
        public override bool update(Character character)
        {
            ConstructionComponent constructionComponent = character.getTargetComponent();
            if (constructionComponent != null && constructionComponent.isBuilt() && character.isStatusSuboptimal(CharacterIndicator.Sleep) && constructionComponent.getComponentType().getStatusRecoveryTime(CharacterIndicator.Sleep) > 0.0f)
            {
                Interaction.create<InteractionComponentRestore>(character, constructionComponent);
                return true;
            }

            return false;
        }
    }
}
