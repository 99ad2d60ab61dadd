/*
 * Starts InteractionBuild when an unloaded character with the Builder flag shares its location
 * with the target buildable's build location and the buildable is waiting for a builder.
 */
namespace Planetbase
{
    // Rule to build a module.
    public class AiRuleBuild : AiTargetRule
    {
        public override bool update(Character character)
        {
            // Don't build unless idle.
            if (!character.isLoaded() && character.hasFlag(Specialization.FlagBuilder))
            {
                Buildable buildable = character.getTargetBuildable();
                if (buildable != null && buildable.getBuildLocation() == character.getLocation() && buildable.isAwaitingBuilder())
                {
                    Interaction.create<InteractionBuild>(character, buildable);
                    return true;
                }
            }

            return false;
        }
    }
}
