/*
 * Starts a repair of the target buildable by a character fit for critical work who stands in the
 * buildable's location and who carries what the repair needs.
 */
using UnityEngine;


namespace Planetbase
{
    // Repairs (damaged) module.
    public class AiRuleRepair : AiTargetRule
    {
        public override bool update(Character character)
        {
            if (character.isFitForCriticalWork())
            {
                Buildable buildable = character.getTargetBuildable();
                if (buildable != null && character.getLocation() == buildable.getLocation())
                {
                    ResourceType repairResource = buildable.getRepairResource();
                    // && binds tighter than ||. Either the buildable needs no repair resource and
                    // the character's hands are empty, or it needs one and the character carries
                    // that type, looked up in the type list by class name.
                    if (repairResource == null && !character.isLoaded() || repairResource != null && character.isCarrying(TypeList<ResourceType, ResourceTypeList>.find(repairResource.GetType().Name)))
                    {
                        // Damage is judged against the repairer's specialization, so a buildable
                        // may count as damaged for one specialization and not another.
                        if (buildable.isDamaged(character.getSpecialization()))
                        {
                            Interaction.create<InteractionRepairBuildable>(character, buildable);
                            return true;
                        }
                    }
                }
            }

            return false;
        }
    }
}
