/*
 * Starts a restoring interaction at the character's built target component when morale is
 * suboptimal and the component's type restores morale.
 */
namespace Planetbase
{
    // Component that restores morale status, i.e: rec room.
    public class AiRuleRelax : AiTargetRule
    {
        public override bool update(Character character)
        {
            ConstructionComponent constructionComponent = character.getTargetComponent();
            if (constructionComponent != null && constructionComponent.isBuilt() && character.isStatusSuboptimal(CharacterIndicator.Morale) && constructionComponent.getComponentType().getStatusRecoveryTime(CharacterIndicator.Morale) > 0.0f)
            {
                Interaction.create<InteractionComponentRestore>(character, constructionComponent);
                return true;
            }

            return false;
        }
    }
}
