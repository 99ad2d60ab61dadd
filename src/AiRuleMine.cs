/*
 * Starts mining work for a character fit for work and outside the base when the target
 * construction is operational, has the Mine flag and is below its user limit.
 */
namespace Planetbase
{
    // Do mining work.
    public class AiRuleMine : AiTargetRule
    {
        public override bool update(Character character)
        {
            if (character.isFitForWork() && character.getLocation() == Location.Exterior)
            {
                Construction construction = character.getTargetConstruction();
                if (construction != null && construction.isOperational() && construction.hasFlag(ModuleType.FlagMine) && construction.getInteractionCount() < construction.getMaxUsers())
                {
                    Interaction.create<InteractionWork>(character, construction);
                    return true;
                }
            }

            return false;
        }
    }
}
