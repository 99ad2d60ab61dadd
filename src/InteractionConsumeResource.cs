/*
 * Runs the timed consumption of the resource a character carries at a component. postInit unpacks
 * the resource, either onto the character's anchor for wearables or onto the component's resource
 * point for this interaction point. Each update first lets the base interaction decide whether to
 * end, then applies the component's per-status recovery, a morale bonus for some meals and the
 * resource's own status recovery. The resource is destroyed when that recovery reports true or the
 * consumption time runs out. destroy discards any resource still held, so an ended interaction
 * never leaves the character loaded.
 */
using UnityEngine;

namespace Planetbase
{
    // Interaction where a Character consumes a resource.
    public class InteractionConsumeResource : InteractionComponent
    {
        public override void destroy()
        {
            if (mCharacter.isLoaded()) // The character is busy, it means that it failed
            {
                // Reaching destroy while still loaded means update never consumed the resource; it
                // is discarded, not handed back.
                mCharacter.destroyResource();
            }

            base.destroy();
        }

        protected override void init(Character character, Selectable selectable)
        {
            base.init(character, selectable);
        }

        protected override void postInit()
        {
            base.postInit();

            Resource resource = mCharacter.getLoadedResource();
            if (resource != null)
            {
                Transform point = null;
                if (resource.hasFlag(Resource.Flag.Wearable))
                {
                    point = mCharacter.getAnchorPoint();
                }
                else
                {
                    point = getComponent().getResourcePoint(mInteractionPoint);
                }
                // With no anchor or resource point, the resource is not unpacked and stays as it
                // was.
                if (point != null)
                {
                    resource.unpack(point.position, point.rotation);
                    if (resource.hasFlag(Resource.Flag.Wearable))
                    {
                        // Parenting to the anchor makes the wearable follow the character's
                        // transform while the interaction lasts.
                        resource.getGameObject().transform.parent = point;
                    }
                }

            }
        }

        public override bool update(float timeStep)
        {
            if (base.update(timeStep))
            {
                return true;
            }

            // Resource has disappeared
            Resource resource = mCharacter.getLoadedResource();
            // A resource that vanished or was destroyed elsewhere ends the interaction without any
            // further restoring.
            if (resource == null || resource.isDestroyed())
            {
                return true;
            }

            ResourceType resourceType = resource.getResourceType();

            // Restore other statuses (recovery)
            int i;
            // Every indicator with a positive recovery time on the component gains timeStep /
            // recoveryTime per step. For example, a 40 s recovery time and a 0.5 s step add
            // 0.0125.
            for (i = 0; i < (int)CharacterIndicator.Count; i++)
            {
                CharacterIndicator indicator = (CharacterIndicator)i;
                float statusTime = getComponent().getComponentType().getStatusRecoveryTime(indicator);
                if (statusTime > 0.0f)
                {
                    mCharacter.restoreStatus(indicator, timeStep / statusTime);
                }
            }

            // Consume time from usage time
            float totalConsumptionTime = resourceType.getConsumptionTime();

            // Morale bonus
            ResourceSubtype resourceSubtype = resource.getSubtype();
            if (resourceSubtype == ResourceSubtype.Salad || resourceSubtype == ResourceSubtype.Pasta || resourceSubtype == ResourceSubtype.Burger)
            {
                // This spreads a total bonus of 0.025 over the consumption time. For example, a 10
                // s consumption time and a 0.5 s step add 0.00125 per step, or 0.025 across the
                // full 10 s.
                float moraleStatusAmount = timeStep * GameplayConstants.VariedMealMoraleRecovery / totalConsumptionTime;
                mCharacter.restoreStatus(CharacterIndicator.Morale, moraleStatusAmount);
            }

            // Consume resource
            float statusRecoveryAmount = resourceType.getStatusRecoveryAmount();
            // If the recovery amount is zero, this block is skipped, so the resource is never
            // destroyed here and only the base update or a vanished resource ends the interaction.
            if (statusRecoveryAmount > 0.0f)
            {
                // Example: a recovery amount of 0.6, a consumption time of 12 s and a 0.2 s step
                // give 0.01 per step.
                float amount = (timeStep * statusRecoveryAmount) / totalConsumptionTime;
                if (mCharacter.restoreStatus(resourceType.getStatusRecovery(), amount) || mTime > totalConsumptionTime)
                {
                    mCharacter.destroyResource();

                    // Register meal eaten
                    if (ResourceType.isMealSubtype(resourceSubtype))
                    {
                        mCharacter.onMealEaten(resourceSubtype);
                    }

                    return true;
                }
            }

            return false;
        }

        public override string getDescription()
        {
            string info = base.getDescription();

            Resource resource = mCharacter.getLoadedResource();
            if (resource != null)
            {
                // Appends the consumed resource's name to the base description; with no loaded
                // resource, only the base text is shown.
                info += StringList.get("consuming", resource.getName());
            }

            return info;
        }

        public override bool isRestoreStatusInteraction()
        {
            return true;
        }
    }
}
