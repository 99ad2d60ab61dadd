/*
 * Starts InteractionConsumeResource when the carried resource restores some status, the target
 * component consumes exactly that resource type, the character's matching status is suboptimal,
 * and the component has fewer active interactions than its user limit.
 */
using UnityEngine;

namespace Planetbase
{
    // Consume resource in a component.
    public class AiRuleConsumeResource : AiTargetRule
    {
        public override bool update(Character character)
        {
            Resource resource = character.getLoadedResource();
            if (resource != null)
            {
                CharacterIndicator resourceIndicator = resource.getResourceType().getStatusRecovery();
                // Count means the resource type restores no status, so it cannot be consumed here.
                if (resourceIndicator != CharacterIndicator.Count)
                {
                    ConstructionComponent constructionComponent = character.getTargetComponent();
                    if (constructionComponent != null &&
                        constructionComponent.getComponentType().getConsumedResource() == resource.getResourceType() &&
                        character.isStatusSuboptimal(resourceIndicator) &&
                        constructionComponent.getInteractionCount() < constructionComponent.getMaxUsers())
                    {
                        Interaction.create<InteractionConsumeResource>(character, constructionComponent);
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
