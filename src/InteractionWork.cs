/*
 * Runs work at a construction, ending after 65 s, or after 16.25 s while a solar flare or
 * sandstorm is in progress. It also ends when the construction stops being operational or the
 * character stops being fit for work. At mines after the first 1800 s of game time, a human worker
 * risks an accident on each roll of the dice.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Planetbase
{
    // Interaction where a Character works at a construction.
    public class InteractionWork : InteractionConstruction
    {
        public InteractionWork()
        {
            // The dice timer starts at zero, so the first roll comes after 30 s of accumulated
            // mining.
            mRollDiceTime = 0.0f;
        }

        public override bool update(float timeStep)
        {
            Construction construction = mSelectable as Construction;

            if (base.update(timeStep))
            {
                return true;
            }


            if(SolarFlareManager.getInstance().isSolarFlareInprogress() || SandstormManager.getInstance().isSandstormInprogress())
            {
                if (mTime > 16.25f) { return true; }
            }
            else
            {
                // Maximum work time
                if (mTime > GameplayConstants.MaxWorkingTime)
                {
                    return true;
                }
            }



            // Mining accidents does not occur before 30 minutes of game time.
            if (construction.hasFlag(ModuleType.FlagMine) && Colony.getInstance().getGameTime() > GameplayConstants.MiningTraumaGracePeriod)
            {
                Human human = mCharacter as Human;
                if (human != null)
                {
                    // Every 30 s of work time, one roll is made; the integer Random.Range excludes
                    // 40, so each roll is a 1-in-40 chance. A full 65 s session gives two rolls.
                    mRollDiceTime += timeStep;
                    if (mRollDiceTime > GameplayConstants.MiningAccidentPeriod)
                    {
                        mRollDiceTime = 0.0f;
                        if (Random.Range(0, 40) == 0)
                        {
                            onMiningAccident(human);
                        }
                    }
                }
            }

            // No longer operational or fit for work
            if (construction.isOperational() && mCharacter.isFitForWork())
            {
                return false;
            }

            return true;
        }

        private void onMiningAccident(Human human)
        {
            // An accident takes a random 0.3 to 0.6 off health and gives the human the trauma
            // injuries condition.
            mCharacter.decayIndicator(CharacterIndicator.Health, Random.Range(0.3f, 0.6f));
        	human.setCondition(TypeList<ConditionType, ConditionTypeList>.find<ConditionTraumaInjuries>());
        }
        
        public override List<CharacterAnimation> getCharacterAnimations(Character character)
        {
            List<CharacterAnimation> animations = new List<CharacterAnimation>();
            animations.Add(new CharacterAnimation(CharacterAnimationType.Build, 1.0f));
            return animations;
        }

        private float mRollDiceTime;
    }
}
