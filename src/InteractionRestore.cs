/*
 * Runs one character restoring another. postInit puts the restorer 0.75 units to the target's
 * right, turns it to face the target and sets down any carried resource. Each update adds timeStep
 * / 50 to the target until its restore call returns true. Human targets read as healing and other
 * targets as maintenance, and animations are chosen per participant: heal or repair for the
 * restorer, and being-repaired for a bot target.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{

    // Interaction where a character restores another character.
    public class InteractionRestore : InteractionCharacters
    {
        protected override void postInit()
        {
            base.postInit();

            // Position is set before the resource is placed, so the resource ends up 0.75 units to
            // the right of the restorer's new spot.
            mCharacter.setPosition(mSelectable.getPosition() + mSelectable.getTransform().right * 0.75f);
            mCharacter.lookAt(mSelectable.getPosition());

            Resource resource = mCharacter.getLoadedResource();
            if (resource != null)
            {
                resource.detach();
                resource.setPosition(mCharacter.getPosition() + mCharacter.getTransform().right * 0.75f);
                resource.setRotation(mCharacter.getRotation());
                resource.drop(Resource.State.Loaded);
            }
        }

        public override bool update(float timeStep)
        {
            if (base.update(timeStep))
            {
                return true;
            }

            Character selectableCharacter = mSelectable as Character;
            // Example: a 0.5 s step adds 0.01, so 100 such steps add a total of 1.0.
            if (selectableCharacter.restore(timeStep / GameplayConstants.RestoreTime))
            {
                // Drop any resource the character is carrying
                if (mCharacter.isLoaded())
                {
                    // A resource still held once restoring finishes is destroyed, so it does not
                    // stay with the restorer.
                    mCharacter.destroyResource();
                }

                return true;
            }

            return false;
        }

        public override string getDescription()
        {
            if (mSelectable is Human)
            {
                return base.getDescription() + StringList.get("healing", mSelectable.getName());
            }

            return base.getDescription() + StringList.get("maintaining", mSelectable.getName());
        }

        public override string getPassiveDescription()
        {
            if (mSelectable is Human)
            {
                return StringList.get("being_healed", mCharacter.getName());
            }

            // For non-human targets, this text names the restorer, not the target.
            return StringList.get("being_maintained", mCharacter.getName());
        }

        public override List<CharacterAnimation> getCharacterAnimations(Character character)
        {
            List<CharacterAnimation> animations = new List<CharacterAnimation>();
            // The same interaction answers for both participants, so the caller passes which
            // character is asking.
            if (character == mCharacter)
            {
                if (mSelectable is Human)
                {
                    animations.Add(new CharacterAnimation(CharacterAnimationType.Heal, character.getWorkSpeed()));
                }
                else if (mSelectable is Bot)
                {
                    animations.Add(new CharacterAnimation(CharacterAnimationType.WorkRepair, character.getWorkSpeed()));
                }
            }
            if (character == mSelectable)
            {
                if (mSelectable is Bot)
                {
                    animations.Add(new CharacterAnimation(CharacterAnimationType.BeingRepaired, 1.0f));
                }
            }

            if (animations.Count == 0)
            {
                // A participant with no matching animation, such as a human being healed, gets
                // null rather than an empty list.
                return null;
            }

            return animations;
        }

        public override bool isRestoreStatusInteraction()
        {
            return true;
        }
    }
}
