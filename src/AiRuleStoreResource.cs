/*
 * Stores an interior resource the character carries. An operational module with the Storage flag
 * wins first; otherwise a built component whose type lists the resource's type as storable takes
 * it, embedded in the Stored state.
 */
namespace Planetbase
{
    // Store resource in a module/component.
    public class AiRuleStoreResource : AiTargetRule
    {
        public override bool update(Character character)
        {
            Resource resource = character.getLoadedResource();
            if (resource != null && resource.getLocation() == Location.Interior)
            {
                // Store in module if possible
                Module module = character.getTargetConstruction() as Module;
                // The module branch returns straight away, so a target that is both a storage
                // module and a component never reaches the component branch.
                if (module != null && module.isOperational() && module.hasFlag(ModuleType.FlagStorage))
                {
                    character.storeResource(module);
                    character.setIdle(null, CharacterAnimation.PlayMode.CrossFade);

                    return true;
                }

                // Store in component otherwise
                ConstructionComponent constructionComponent = character.getTargetComponent();
                if (constructionComponent != null && constructionComponent.isBuilt())
                {
                    System.Collections.Generic.List<ResourceType> storedResources = constructionComponent.getComponentType().getStoredResources();
                    if (storedResources != null && storedResources.Contains(resource.getResourceType()))
                    {
                        // Unlike the embed rule, no space check is made here, and the resource is
                        // embedded as Stored rather than in the default state.
                        character.embedResource(constructionComponent, Resource.State.Stored);
                        character.setIdle(null, CharacterAnimation.PlayMode.CrossFade);

                        return true;
                    }
                }
            }

            return false;
        }
    }
}
