/*
 * Starts healing or maintenance of the target character when it needs restoring and its restorer
 * specialization matches this character's.
 */
namespace Planetbase
{
    // Restore target health
    public class AiRuleRestore : AiTargetRule
    {
        public override bool update(Character character)
        {
            Character targetCharacter = character.getTargetCharacter();
            if (targetCharacter != null && targetCharacter.needsRestoring() && targetCharacter.getRestorerSpecialization() == character.getSpecialization())
            {
                Interaction.create<InteractionRestore>(character, targetCharacter);
                return true;
            }

            return false;
        }
    }
}
