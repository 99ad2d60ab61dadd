/*
 * Keeps a character operating a machine component for at most 65 s. The session ends early once
 * the parent construction cannot be survived by the character, or the component stops being
 * operational or able to produce, or the character is no longer fit for work. Animations use the
 * component type's usage list, sped up by work speed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{

    // Interaction where a Character operates a machine.
    public class InteractionOperate : InteractionComponent
    {
        public override bool update(float timeStep)
        {
            if (base.update(timeStep))
            {
                return true;
            }

            // Maximum work time
            if (mTime > GameplayConstants.MaxWorkingTime)
            {
                return true;
            }

            // No longer operational or fit for work
            ConstructionComponent component = getComponent();
            // All four conditions must hold to keep working; failing any one returns true and ends
            // the session.
            if (component.getParentConstruction().isSurvivable(mCharacter) && component.isOperational() && component.canProduce() && mCharacter.isFitForWork())
            {
                return false;
            }
            
            return true;
        }

        public override List<CharacterAnimation> getCharacterAnimations(Character character)
        {
            List<CharacterAnimation> animations = getComponent().getComponentType().getUsageAnimations();
            for(int i=0;i<animations.Count;i++)
            {
                // Each animation in the returned list takes the character's work speed, so faster
                // workers animate faster.
                animations[i].setSpeed(character.getWorkSpeed());
            }
            return animations;
        }

        public override string getDescription()
        {
            return base.getDescription() + StringList.get("operating", mSelectable.getName());
        }

        public override string getPassiveDescription()
        {
            return StringList.get("being_operated", mCharacter.getName());
        }
    }
}
