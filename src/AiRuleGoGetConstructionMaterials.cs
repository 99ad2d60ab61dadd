/*
 * Chooses construction materials to fetch. Buildables awaiting materials are tried in the order
 * findAwaitingMaterials returns them. For each one with predicted outstanding costs, one resource
 * type is picked at random and passed to goGetResource with that buildable as the destination. The
 * first successful fetch ends the update.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Planetbase
{
	/// <summary>
	/// As long as buildings have yet to be built and need to have any required material taken to them a Character will
	/// go for a material that it could take to the most needy (according to what is predicted to happen).
	/// </summary>
	public class AiRuleGoGetConstructionMaterials : AiRule
	{
		public AiRuleGoGetConstructionMaterials()
		{
		}

		override public bool update( Character character )
		{
			// Only do it, if the Character has an interest in carrying, building and actually is capable of building.
			if ( hasCarryPriority( character ) && hasBuildPriority( character ) && canBuild( character ) )
			{
				IList<Buildable> buildables = Buildable.findAwaitingMaterials( character );
				for ( int i = 0; i < buildables.Count; ++i )
				{
					Buildable buildable = buildables[i];

					ResourceAmounts pendingConstructionCosts = buildable.getPredictedPendingConstructionCosts( character );

					// Buildables whose predicted remaining costs are null or empty are skipped.
					if ( pendingConstructionCosts != null && !pendingConstructionCosts.isEmpty() )
					{
						// Try to go get one of the resources needed for this building.
						int randomResourceIndex = Random.Range( 0, pendingConstructionCosts.getCount() );
						ResourceType resourceType = pendingConstructionCosts.get( randomResourceIndex ).getResourceType();
						// If the chosen type cannot be fetched, the other types of this buildable
						// are not tried in this update; the loop moves on to the next buildable.
						if ( goGetResource( character, resourceType, buildable ) )
						{
							return true;
						}
					}
				}
			}

			return false;
		}
	}
}
