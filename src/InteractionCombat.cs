/*
 * Runs one fight between mCharacter and the target Character held in mSelectable, updating both
 * sides inside this single interaction. postInit adds gun particles for each armed side, drops
 * carried loads and raises tension music. Each frame, update ends the fight beyond 10 units;
 * otherwise each side whose first interaction is this one aims, attacks through updateAttack and
 * plays its sound. The fight ends when either side is dead or updateAttack returns true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	public class InteractionCombat : InteractionCharacters
	{
		/// <summary>
		/// Gun particles for the attacker (A) and the target (B); null when that side is unarmed or
		/// its first interaction is another one.
		/// </summary>
		protected GameObject mParticlesA;
		protected GameObject mParticlesB;
		protected ParticleSystem mParticleSystemA;
		protected ParticleSystem mParticleSystemB;
		/// <summary>
		/// Seconds until each side's next fire or punch sound; they start at zero, so the first
		/// acting frame plays a sound at once.
		/// </summary>
		private float mSoundTimeA;
		private float mSoundTimeB;

		protected override void postInit()
		{
			base.postInit();

			Character targetCharacter = mSelectable as Character;

			mParticlesA = initParticles(mCharacter);
			if(mParticlesA != null)
				mParticleSystemA = mParticlesA.GetComponentInChildren<ParticleSystem>();

			mParticlesB = initParticles(targetCharacter);
			if(mParticlesB != null)
				mParticleSystemB = mParticlesB.GetComponentInChildren<ParticleSystem>();

			// Drop resources on combat start
			if(mCharacter.isLoaded())
				mCharacter.unloadResource();
			if(targetCharacter.isLoaded())
				targetCharacter.unloadResource();

			Human.setIdleRadius(mCharacter.getPosition(), 15.0f);

			Singleton<MusicManager>.getInstance().onTension();
		}

		/// <summary>
		/// Only an armed character whose first interaction is this one gets particles, so gun fire
		/// shows only in the fight it actually carries out.
		/// </summary>
		private GameObject initParticles(Character character)
		{
			if(character.hasStatusFlag(Character.StatusFlagArmed) && (this == character.getFirstInteraction()))
			{
				GameObject particles = UnityEngine.Object.Instantiate<GameObject>(ResourceList.getInstance().Particles.Gun);

				Transform anchor = character.getProp().findTaggedObject("AnchorPoint").transform;
				particles.transform.SetParent(anchor, false);
				particles.name = "Gun Particles";
				return particles;
			}

			return null;
		}

		public override bool update(float timeStep)
		{
			if(base.update(timeStep))
				return true;

			Character targetCharacter = mSelectable as Character;

			float distance = (mCharacter.getPosition() - targetCharacter.getPosition()).magnitude;
			if(distance > GameplayConstants.GunRange)
			{
				// Quit the attack if too far away
				return true;
			}

			// A side acts only when this is its first interaction, so a character in several
			// combats fights in just one of them. Both sides can act in the same frame.
			if(this == mCharacter.getFirstInteraction())
			{
				// Lifetime makes shots travel about distance minus one unit: at distance 6 with
				// start speed 10, lifetime is 0.5 seconds.
				if(mParticleSystemA != null)
					mParticleSystemA.startLifetime = (distance - 1.0f) / mParticleSystemA.startSpeed;

				if(mParticlesA != null)
					mParticlesA.transform.rotation = mCharacter.getRotation();
				mCharacter.lookAt(targetCharacter.getPosition());

				if(updateAttack(mCharacter, targetCharacter, timeStep, distance))
					return true;

				mSoundTimeA -= timeStep;
				if(mSoundTimeA <= 0.0f)
				{
					// Armed characters repeat the fire sound every 0.5 seconds, while unarmed ones
					// repeat the punch sound every 1.0 seconds.
					if(mCharacter.hasStatusFlag(Character.StatusFlagArmed))
					{
						mCharacter.playSound(SoundList.getInstance().CharacterFire);
						mSoundTimeA = 0.5f;
					}
					else
					{
						mCharacter.playSound(SoundList.getInstance().CharacterPunch);
						mSoundTimeA = 1.0f;
					}
				}
			}

			if(this == targetCharacter.getFirstInteraction())
			{
				if(mParticleSystemB != null)
					mParticleSystemB.startLifetime = (distance - 1.0f) / mParticleSystemB.startSpeed;

				if(mParticlesB != null)
					mParticlesB.transform.rotation = targetCharacter.getRotation();
				targetCharacter.lookAt(mCharacter.getPosition());

				if(updateAttack(targetCharacter, mCharacter, timeStep, distance))
					return true;

				mSoundTimeB -= timeStep;
				if(mSoundTimeB <= 0.0f)
				{
					if(targetCharacter.hasStatusFlag(Character.StatusFlagArmed))
					{
						targetCharacter.playSound(SoundList.getInstance().CharacterFire);
						mSoundTimeB = 0.5f;
					}
					else
					{
						targetCharacter.playSound(SoundList.getInstance().CharacterPunch);
						mSoundTimeB = 1.0f;
					}
				}
			}

			return mCharacter.isDead() || targetCharacter.isDead();
		}

		/// <summary>
		/// Deals one frame of damage from characterA to characterB and returns true when
		/// decayIndicator does, which ends the fight. Armed attackers hit at any range the fight
		/// allows, unarmed ones only within 1.5 units.
		/// </summary>
		private static bool updateAttack(Character characterA, Character characterB, float timeStep, float distance)
		{
			if(!characterB.isDead())
			{
				if(characterA.hasStatusFlag(Character.StatusFlagArmed))
				{
					// Engineers are better at dodging bullets
					float engineerModifier = characterB.getSpecialization().hasFlag(SpecializationFlags.Constructor) ? 0.8f : 1.0f;
					characterB.setCondition(TypeList<ConditionType, ConditionTypeList>.find<ConditionCombatWounds>());
					// Damage is a random 0.1 to 0.2 times timeStep, times 0.8 against Constructor
					// specialists: 0.008 to 0.016 at timeStep 0.1. Unarmed blows use half that
					// rate with no modifier.
					if(characterB.decayIndicator(CharacterIndicator.Health, UnityEngine.Random.Range(timeStep * 0.1f, timeStep * 0.2f) * engineerModifier))
						return true;
				}
				else if(distance < GameplayConstants.FightRange)
				{
					characterB.setCondition(TypeList<ConditionType, ConditionTypeList>.find<ConditionCombatWounds>());
					if(characterB.decayIndicator(CharacterIndicator.Health, UnityEngine.Random.Range(timeStep * 0.05f, timeStep * 0.1f)))
						return true;
				}
			}
			return false;
		}

		public override string getDescription()
		{
			return base.getDescription() + StringList.get("shooting", mSelectable.getName());
		}

		public override void destroy()
		{
			base.destroy();

			if(mParticlesA != null)
			{
				UnityEngine.Object.Destroy(mParticlesA);
				mParticlesA = null;
			}

			if(mParticlesB != null)
			{
				UnityEngine.Object.Destroy(mParticlesB);
				mParticlesB = null;
			}
		}

		/// <summary>
		/// Armed characters shoot; unarmed ones fight within 1.5 units and otherwise fall back to
		/// Hit, so the list is never empty.
		/// </summary>
		public override List<CharacterAnimation> getCharacterAnimations(Character character)
		{
			List<CharacterAnimation> animations = new List<CharacterAnimation>();

			if(character.hasStatusFlag(Character.StatusFlagArmed))
			{
				animations.Add(new CharacterAnimation(CharacterAnimationType.Shoot, CharacterProp.Count, CharacterProp.Gun));
			}
			else
			{
				Character target = mSelectable as Character;
				if(target != null)
				{
					float distance = (mCharacter.getPosition() - target.getPosition()).magnitude;
					if(distance < GameplayConstants.FightRange)
					{
						animations.Add(new CharacterAnimation(CharacterAnimationType.Fight));
					}
				}
			}
			if(animations.Count == 0)
			{
				animations.Add(new CharacterAnimation(CharacterAnimationType.Hit));
			}
			return animations;
		}
	}
}
