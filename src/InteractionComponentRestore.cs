/*
 * Restores every status the component type has a positive recovery time for, adding timeStep /
 * recoveryTime per step. Only the component type's primary recovery status decides when the
 * interaction ends. Its descriptions come from the component type's usage texts.
 */
using UnityEngine;

namespace Planetbase
{
    // Interaction where a Character is using a component to restore a status (i.e: eating at a table or sleeping in a bed).
    public class InteractionComponentRestore : InteractionComponent
    {
        public override bool update(float timeStep)
        {
            if (base.update(timeStep))
            {
                return true;
            }

            bool statusFull = false;
            ComponentType componentType = getComponent().getComponentType();
            for (int i = 0; i < (int)CharacterIndicator.Count; i++)
            {
                CharacterIndicator indicator = (CharacterIndicator)i;
                float statusTime = componentType.getStatusRecoveryTime(indicator);
                if (statusTime > 0.0f)
                {
                    // Secondary statuses keep rising alongside the primary one but never end the
                    // interaction. If the primary status has no positive recovery time, statusFull
                    // stays false and only the base update can end it.
                    if (indicator == componentType.getPrimaryStatusRecovery())
                    {
                        statusFull = mCharacter.restoreStatus(indicator, timeStep / statusTime);
                    }
                    else
                    {
                        mCharacter.restoreStatus(indicator, timeStep / statusTime);
                    }
                }
            }

            return statusFull;
        }

        public override bool isRestoreStatusInteraction()
        {
            return true;
        }

        public override string getDescription()
        {
            return getComponent().getComponentType().getUsageDescription();
        }

        public override string getPassiveDescription()
        {
            return getComponent().getComponentType().getPassiveUsageDescription(mCharacter.getName());
        }
    }
}
