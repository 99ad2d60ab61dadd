/*
 * Runs a timed repair of a buildable. postInit attaches welding sparks for builders and sets down
 * any carried resource beside the character. Each update pushes repair progress until the
 * buildable reports done or a stop condition hits, starting the repair sound loop on the first
 * step. destroy stops the sparks and the sound and destroys any resource still held. Animations
 * come from a component's usage animations, or else a default build animation with a welder.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
    // Base class for an interaction where a character repairs a buildable.
    public class InteractionRepairBuildable : InteractionBuildable
    {
        public InteractionRepairBuildable()
        {
        }

        protected override void postInit()
        {
            base.postInit();


            // Only characters with the Builder flag get sparks and, in update, the repair sound.
            if (mCharacter != null && mCharacter.hasFlag(Specialization.FlagBuilder))
            {
                mSparks = ParticleManager.getInstance().create(ResourceList.getInstance().Particles.Sparks);

                GameObject sparks = mSparks.getGameObject();
                Transform characterTransform = mCharacter.getTransform();
                // Sparks are first parented to the character. SetParent with false keeps local
                // values, so the later re-parent and offsets are relative to the chosen point.
                sparks.transform.SetParent(characterTransform, false);

                Transform anchorPoint = mCharacter.getAnchorPoint();
                Transform particlePoint = mCharacter.getParticlePoint();
                if(particlePoint != null)
                {
                    // A dedicated particle point is used as-is, with no extra offset.
                    sparks.transform.SetParent(particlePoint, false);
                }
                else if (anchorPoint != null)
                {
                    sparks.transform.SetParent(anchorPoint, false);
                    sparks.transform.localPosition = Vector3.forward * 0.75f;
                }
                else //fallback base on character orientation
                {
                    Debug.LogWarning("Character doesn't have anchor point for sparks: " + mCharacter.getName());
                    // With neither point, the sparks stay on the character root, half a unit ahead
                    // and one unit up.
                    sparks.transform.localPosition = Vector3.forward * 0.5f + Vector3.up;
                }
            }

            // Drop resources
            Resource resource = mCharacter.getLoadedResource();
            if (resource != null)
            {
                // The carried resource is detached and set down 0.75 units to the character's
                // right, facing the same way, in the Loaded state.
                resource.detach();
                resource.setPosition(mCharacter.getPosition() + mCharacter.getTransform().right * 0.75f);
                resource.setRotation(mCharacter.getRotation());
                resource.drop(Resource.State.Loaded);
            }
        }

        public override bool update(float timeStep)
        {
            Buildable constructionSite = mSelectable as Buildable;
            if (base.update(timeStep))
            {
                return true;
            }

            // mSoundId of -1 means no loop is playing, so the loop starts once rather than on
            // every step.
            if (mCharacter.hasFlag(Specialization.FlagBuilder) && mSoundId == AudioSlot.InvalidId)
            {
                mSoundId = mSelectable.playSoundLoop(SoundList.getInstance().ConstructionRepair);
            }

            // Maximum work time
            if (mTime > GameplayConstants.MaxWorkingTime)
            {
                // Returning true ends the repair. One session lasts at most 65 s. Losing critical
                // fitness stops at once, while losing ordinary fitness stops only after 19.5 s of
                // work.
                return true;
            }

            // No longer fit for critical work
            if (!mCharacter.isFitForCriticalWork())
            {
                return true;
            }

            // No longer fit for work
            if (!mCharacter.isFitForWork() && mTime > 19.5f)
            {
                return true;
            }

            // Not survivable
            if (constructionSite.getBuildLocation() == Location.Interior && !constructionSite.isSurvivable(mCharacter))
            {
                // An interior site that cannot be survived by the character ends the repair;
                // exterior sites skip this check.
                return true;
            }

            // Progress per step is timeStep × workSpeed / repairTime. For example, 0.5 s × 1.2 /
            // 60 s = 0.01. The interaction ends when repair returns true.
            if (constructionSite.repair(timeStep * mCharacter.getWorkSpeed() / constructionSite.getRepairTime()))
            {
                return true;
            }

            return false;
        }

        public override Transform getAnchorPoint()
        {
            ConstructionComponent componentSite = mSelectable as ConstructionComponent;
            if (componentSite != null)
            {
                // Non-component buildables get no anchor point, so null is returned.
                return componentSite.getAnchorPoint(-1);
            }

            return null;
        }

        public override void destroy()
        {
            base.destroy();
            mCharacter.destroyResource();

            if (mSparks != null)
            {
                ParticleManager.getInstance().stop(mSparks);
                mSparks = null;
            }

            // mSoundId is passed by reference, so stopSound can update the caller's id.
            mSelectable.stopSound(ref mSoundId);
        }

        public override string getDescription()
        {
            return base.getDescription() + StringList.get("maintaining", mSelectable.getName());
        }

        public override string getPassiveDescription()
        {
            return StringList.get("being_maintained", mCharacter.getName());
        }

        public override List<CharacterAnimation> getCharacterAnimations(Character character)
        {
            List<CharacterAnimation> animations = null;
            ConstructionComponent componentSite = mSelectable as ConstructionComponent;
            if (componentSite != null)
            {
                animations = componentSite.getUsageAnimations();
            }
            else
            {
                animations = new List<CharacterAnimation>();
                // Passing Count first and Welder second gives a props array of [Count, Welder], so
                // the welder takes the second prop slot.
                animations.Add(new CharacterAnimation(CharacterAnimationType.Build, CharacterProp.Count, CharacterProp.Welder));
            }

            return animations;
        }

        
        /// <summary>
        /// Sparks instance owned by this interaction, set only for builders and released in
        /// destroy.
        /// </summary>
        protected ParticleSystemData mSparks;
        protected int mSoundId = AudioSlot.InvalidId;

    }
}
