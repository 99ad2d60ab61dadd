/*
 * Hands a carried resource to the target buildable when it is waiting for materials and its
 * pending costs, as predicted for this character, still include that resource type.
 */
namespace Planetbase
{
    // Drop unnecessary construction materials on construction site.
    public class AiRuleDropConstructionMaterials : AiTargetRule
    {
        public override bool update(Character character)
        {
            Resource resource = character.getLoadedResource();
            if (resource != null)
            {
                Buildable buildable = character.getTargetBuildable();
                if (buildable != null && buildable.isAwaitingMaterials() && buildable.getPredictedPendingConstructionCosts(character).containsResourceType(resource.getResourceType()))
                {
                    // Add it to the pending construction costs.
                    buildable.addConstructionMaterial(resource);
                    // Unloading in the Busy state keeps the handed-over resource from being picked
                    // up again as a free item.
                    character.unloadResource(Resource.State.Busy);

                    // Walk away from the construction site for a while - otherwise, it's possible for the message to blink in and out of existence
                    character.startWalking(character.getPosition() - character.getDirection() * buildable.getRadius() * 1.5f, Location.Exterior);

                    return true;
                }
            }

            return false;
        }
    }
}
