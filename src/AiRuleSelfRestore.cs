/*
 * Starts a restoring interaction at an operational target component when an unloaded character's
 * Condition status is suboptimal and the component's type restores Condition.
 */
namespace Planetbase
{
    // Uses a component to restore own condition.
    public class AiRuleSelfRestore : AiTargetRule
    {
        public override bool update(Character character)
        {
            if (!character.isLoaded())
            {
                ConstructionComponent constructionComponent = character.getTargetComponent();
                if (constructionComponent != null &&
                    character.isStatusSuboptimal(CharacterIndicator.Condition) &&
                    constructionComponent.isOperational() &&
                    constructionComponent.getComponentType().getStatusRecoveryTime(CharacterIndicator.Condition) > 0.0f)
                {
                    Interaction.create<InteractionComponentRestore>(character, constructionComponent);
                    return true;
                }
            }

            return false;
        }
    }
}
