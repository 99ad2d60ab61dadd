/*
 * Sends a worker who has carry priority and can build to fetch a resource for the first production
 * machine that is under its manufacture limit and still needs input, returning true once a fetch
 * is started.
 */
using UnityEngine;

namespace Planetbase
{
    public class AiRuleGoLoadResourcesForTransformers : AiRule
    {
        public override bool update(Character character)
        {
            if (hasCarryPriority(character) && canBuild(character))
            {
                TransformerList transformers = ConstructionComponent.findTransformers(character);
                for (int index = 0; index < transformers.getCount(); ++index)
                {
                    TransformerEntry transformerEntry = transformers.getTransformer(index);
                    if (Singleton<ManufactureLimits>.getInstance().isUnderLimit(transformerEntry.getTransformer()))
                    {
                        var resourceTypes = transformerEntry.getPredictedNeededResources();
                        // Starts at the index from getHighestCountResourceIndex and wraps around,
                        // so with 3 types and start 2 the order is 2, 0, 1; the first successful
                        // goGetResource ends the rule.
                        int startIndex = Resource.getHighestCountResourceIndex(resourceTypes);
                        for (int resourceIndex = 0; resourceIndex < resourceTypes.Count; ++resourceIndex)
                        {
                            ResourceType neededResource = resourceTypes[(resourceIndex + startIndex) % resourceTypes.Count];
                            if (goGetResource(character, neededResource, transformerEntry.getTransformer()))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
    }
}
