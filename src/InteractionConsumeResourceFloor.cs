/*
 * Lets a character consume the resource it holds right where it stands. postInit moves the
 * resource to the character's anchor point and parents it there. Each update restores the
 * resource's recovery indicator at a steady rate and decays morale by a quarter of that amount.
 * Once the indicator is restored or the consumption time has passed, a meal event may fire and the
 * resource is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Planetbase
{
	/** Consumption interaction where the character consumes its loaded resource on the spot. */
	public class InteractionConsumeResourceFloor : Interaction
	{
		protected override void postInit()
		{
			// base.postInit runs first, so the interaction is registered before the resource is
			// moved.
			base.postInit();
			
			// Move resource to character.
			Resource loadedResource = mCharacter.getLoadedResource();
			Transform mealHandPoint = mCharacter.getAnchorPoint();
			if(mealHandPoint != null)
			{
				// With no anchor point the resource stays where it was, and the interaction still
				// runs.
				loadedResource.unpack(mealHandPoint.position, mealHandPoint.rotation);
				loadedResource.getGameObject().transform.parent = mealHandPoint;
			}
		}
		
		public override bool update(float timeStep)
		{
			if(base.update(timeStep))
			{
				return true;
			}
			else
			{
				Resource loadedResource = mCharacter.getLoadedResource();
				if(loadedResource != null)
				{
					if(loadedResource.isDestroyed())
					{
						// A destroyed resource ends the interaction without restoring anything.
						return true;
					}

					ResourceType consumedResourceType = loadedResource.getResourceType();

					// Calculate how much of the indicator is recovered in this time step.
					float recoveryAmount = consumedResourceType.getStatusRecoveryAmount();
					// A zero or negative amount skips recovery entirely, so the end comes only
					// from the base checks or a missing resource.
					if(recoveryAmount > 0.0f)
					{
						// Spreads the full amount over the consumption time; amount 40 over 20 s
						// with a 0.5 s step gives 1 per step and 0.25 of morale decay.
						float amountPerTimestep = timeStep * recoveryAmount / consumedResourceType.getConsumptionTime();
						mCharacter.decayIndicator(CharacterIndicator.Morale, amountPerTimestep * 0.25f);

						// restoreStatus runs every step before the time check; either its true
						// result or mTime passing the consumption time finishes the consumption.
						if(mCharacter.restoreStatus(consumedResourceType.getStatusRecovery(), amountPerTimestep) || (mTime > consumedResourceType.getConsumptionTime()))
						{
							// If character is having a meal, call events.
							ResourceSubtype subtype = mCharacter.getLoadedResource().getSubtype();
							if(ResourceType.isMealSubtype(subtype))
							{
								mCharacter.onMealEaten(subtype);
							}

							mCharacter.destroyResource();
							
							// Interaction done.
							return true;
						}
					}
				}
				else
				{
					// Load resource mysteriously disappeared?
					return true;
				}
			}

			return false;
		}
		
		public override string getDescription()
		{
			string description = base.getDescription();
			Resource loadedResource = mCharacter.getLoadedResource();
			if(loadedResource != null)
			{
				// Appended to the base debug text, which is null unless extra info is shown.
				description += StringList.get("consuming", loadedResource.getName());
			}

			return description;
		}
		
		public override List<CharacterAnimation> getCharacterAnimations(Character character)
		{
			List<CharacterAnimation> animations = new List<CharacterAnimation>();
			
			Resource loadedResource = character.getLoadedResource();
			// Meal instances play EatFloor with the fork prop; every other resource plays EatFloor
			// with 1.0.
			if((loadedResource != null) && (loadedResource.getResourceType() == ResourceTypeList.MealInstance))
			{
				animations.Add(new CharacterAnimation(CharacterAnimationType.EatFloor, CharacterProp.Fork, CharacterProp.Count));
			}
			else
			{
				animations.Add(new CharacterAnimation(CharacterAnimationType.EatFloor, 1.0f));
			}
			
			return animations;
		}
	}
}
