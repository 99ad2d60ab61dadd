/*
 * Starts a restoring interaction at the target component when hydration is suboptimal and the
 * component's type restores hydration. Unlike sleep and relax, this needs the component to be
 * operational, not merely built.
 */
namespace Planetbase
{
    // Component that restores hydration status, i.e: coffee machine.
    public class AiRuleDrink : AiTargetRule
    {
        public override bool update(Character character)
        {
            ConstructionComponent constructionComponent = character.getTargetComponent();
            if (constructionComponent != null && constructionComponent.isOperational() && character.isStatusSuboptimal(CharacterIndicator.Hydration) && constructionComponent.getComponentType().getStatusRecoveryTime(CharacterIndicator.Hydration) > 0.0f)
            {
                Interaction.create<InteractionComponentRestore>(character, constructionComponent);
                return true;
            }

            return false;
        }
    }
}
