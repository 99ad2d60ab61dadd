/*
 * Picks up the character's target resource when it exists, is not destroyed, is Free or Stored,
 * and the character's hands are empty, then leaves the character idle.
 */
namespace Planetbase
{
    public class AiRuleLoadResource : AiTargetRule
    {
        public override bool update(Character character)
        {
            Resource resource = character.getTargetResource();
            if (resource != null &&
                !resource.isDestroyed() &&
                !character.isLoaded() &&
                (resource.getState() == Resource.State.Free || resource.getState() == Resource.State.Stored))
            {
                if (resource.isEmbedded())
                {
                    // An embedded resource is first extracted from its container, so it is not
                    // held by the container and the character at once.
                    resource.getContainer().extract(resource);
                }
                character.loadResource(resource);
                character.setIdle();

                return true;
            }

            return false;
        }
    }
}
