/*
 * Sends an unloaded character standing inside the base, whose specialization the security manager
 * marks as fleeing, away from the nearest detected intruder once that intruder is closer than 20
 * units. The destination is the interior navigation node nearest a point 40 units straight away
 * from the intruder, and the flee sound plays only if goTarget accepts it.
 */
using UnityEngine;

namespace Planetbase
{
    // Run away from intruders.
    public class AiRuleFleeIntruder : AiRule
    {
        public override bool update(Character character)
        {
            if (!character.isLoaded() &&
                character.getLocation() == Location.Interior &&
                SecurityManager.getInstance().isSpecializationFleeing(character.getSpecialization()))
            {
                Human intruder = Human.findNearestDetectedIntruder(character);
                if (intruder != null)
                {
                    Vector3 direction = character.getPosition() - intruder.getPosition();
                    if (direction.magnitude < 20.0f)
                    {
                        // Example: an intruder 10 units east of the character gives a unit vector
                        // pointing west, so the probe point lies 40 units west of the character.
                        Vector3 normal = direction.normalized;
                        NavigationNode node = NavigationGraph.getInterior().findNearestNode(
                            character.getPosition() + normal * 40.0f);
                        // With no interior node found, or with goTarget refusing, the rule returns
                        // false and later rules get their chance.
                        if (node != null)
                        {
                            // Go to the node away from the intruder.
                            if (goTarget(character, new Target(node.getPosition(), Location.Interior)))
                            {
                                character.playFleeSound();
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
