/*
 * Puts the carried, untraded resource into the built target component when that component lists
 * the resource's type among its needed resources and has room for it.
 */
namespace Planetbase
{
    // Embeds a resource in a construction.
    public class AiRuleEmbedResource : AiTargetRule
    {
        public override bool update(Character character)
        {
            Resource resource = character.getLoadedResource();
            if (resource != null && !resource.isTraded())
            {
                ConstructionComponent constructionComponent = character.getTargetComponent();
                if (constructionComponent != null && constructionComponent.isBuilt())
                {
                    System.Collections.Generic.List<ResourceType> neededResources = constructionComponent.getNeededResources();
                    // A component that returns null for its needed resources is treated as needing
                    // nothing, and the rule fails.
                    if (neededResources != null && constructionComponent.getNeededResources().Contains(resource.getResourceType()) && constructionComponent.isSpaceAvailable())
                    {
                        character.embedResource(constructionComponent);

                        return true;
                    }
                }
            }

            return false;
        }
    }
}
