/*
 * Starts operating the target component when the character is unloaded and fit for work, the
 * component is operational, its operator specialization matches the character's, and no
 * interaction is already on it.
 */
using UnityEngine;

namespace Planetbase
{
    // Operate machine / operational component.
    public class AiRuleOperate : AiTargetRule
    {
        public override bool update(Character character)
        {
            if (!character.isLoaded() && character.isFitForWork())
            {
                ConstructionComponent constructionComponent = character.getTargetComponent();
                // The anyInteractions check keeps a component to one operator at a time.
                if (constructionComponent != null && constructionComponent.isOperational() && constructionComponent.getComponentType().getOperatorSpecialization() == character.getSpecialization() && !constructionComponent.anyInteractions())
                {
                    Interaction.create<InteractionOperate>(character, constructionComponent);
                    return true;
                }
            }

            return false;
        }
    }
}
