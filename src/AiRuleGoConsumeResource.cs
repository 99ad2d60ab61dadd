/*
 * Lets a character consume the untraded resource it already carries when that resource restores an
 * indicator that is currently suboptimal. Indoors the character goes to a place to consume it, or,
 * for resources with flag 16, eats on the spot through InteractionConsumeResourceFloor. Outdoors
 * the character heads for the nearest airlock instead.
 */
using UnityEngine;

namespace Planetbase
{
	/** Character will decide to consume a resource to improve its indicators based on how low they are. */
	public class AiRuleGoConsumeResource : AiRule
	{
		/** @copydoc AiRule.update */
		public override bool update(Character character)
		{
			// Try to get what's in our hands if it can be consumed like a medical or meal resource.
			Resource loadedResource = character.getLoadedResource();
			if((loadedResource != null) && !loadedResource.isTraded())
			{
				CharacterIndicator recoveryIndicator = loadedResource.getResourceType().getStatusRecovery();
				// Count marks a resource type that restores no indicator, so such resources are
				// never consumed here.
				if(recoveryIndicator != CharacterIndicator.Count)
				{
					if(character.isStatusSuboptimal(recoveryIndicator))
					{
						// For simplicity, we only consume floor resources in interior.
						if(character.getLocation() == Location.Interior)
						{
							// Find consumption floor construction.
							ConstructionComponent placeToConsume = ConstructionComponent.findPlaceToConsume(character, loadedResource.getResourceType());
							// A found place is used only if it is survivable for this character;
							// otherwise the on-the-spot option below is tried.
							if(placeToConsume != null && placeToConsume.isSurvivable(character))
							{
								return goTarget(character, placeToConsume, null, Location.Unknown);
							}
							else if(loadedResource.hasFlag(16))
							{
								Character nearestCharacter = Character.findNearestCharacter(character);
								Resource nearestResource = Resource.findNearest(character.getPosition(), loadedResource);
								// sqrMagnitude below 4 means closer than 2 units; a character or
								// resource 1.5 units away gives 2.25 and makes this character step
								// aside instead of eating.
								if(	(nearestCharacter != null && ((nearestCharacter.getPosition() - character.getPosition()).sqrMagnitude < 4.0f)) ||
									(nearestResource != null && ((nearestResource.getPosition() - character.getPosition()).sqrMagnitude < 4.0f)) )
								{
									// The character walks to the interior node nearest a point 10
									// units ahead along its facing direction, moving away from the
									// nearby character or resource.
									Target walkTarget = new Target(NavigationGraph.getInterior().findNearestNode(
										character.getPosition() + character.getDirection() * 10.0f).getPosition(), Location.Interior);
									character.startWalking(walkTarget);
								}
								else
								{
									// Eat on the spot.
									Interaction.create<InteractionConsumeResourceFloor>(character, loadedResource);
								}

								// True is returned whether the character walked away or started
								// eating; with no place and no flag 16, nothing happens and false
								// is returned.
								return true;
							}
						}
						else
						{
							return goToNearestAirlock(character);
						}
					}
				}
			}

			return false;
		}
	}
}
