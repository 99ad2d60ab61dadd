using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	/*! Various search functions, useful for choosing the closest Item and so on. */
	public class SearchUtil
	{
		//! Find closest Buildable awaiting materials from a specified collection.
		public static Buildable findAwaitingMaterials<T>(IEnumerable<T> buildables, Character character, ResourceType resourceType)
		{
			float closestDistance = float.MaxValue;
			Buildable closest = null;
			Vector3 position = character.getPosition();
			foreach(T buildableT in buildables)
			{
				Buildable buildable = buildableT as Buildable;

				if(buildable.isAwaitingMaterials())
				{
					ResourceAmounts requiredConstructionCosts = buildable.getPredictedPendingConstructionCosts(character);

					if(requiredConstructionCosts.getCount() > 0)
					{
						if(resourceType == null || requiredConstructionCosts.containsResourceType(resourceType))
						{
							float distance = (buildable.getPosition() - position).magnitude;

							if(buildable.isHighPriorityConstruction())
							{
								// Boost high priority distances to take precedence over other Constructions.
								distance -= 500;
							}

							if(distance < closestDistance)
							{
								closestDistance = distance;
								closest = buildable;
							}
						}
					}
				}
			}

			return closest;
		}

		//! Collect Buildables awaiting materials from a specified collection, sorted by distance.
		public static void findAwaitingMaterials<T>(IEnumerable<T> buildables, Character character, SortedList<float, Buildable> sortedList)
		{
			Vector3 position = character.getPosition();
			foreach(T buildableT in buildables)
			{
				Buildable buildable = buildableT as Buildable;

				if(buildable.isAwaitingMaterials())
				{
					ResourceAmounts requiredConstructionCosts = buildable.getPredictedPendingConstructionCosts(character);
					if(requiredConstructionCosts.getCount() > 0)
					{
						float sqrDistance = (buildable.getPosition() - position).sqrMagnitude;
						if(buildable.isHighPriorityConstruction())
						{
							// Boost high priority distances to take precedence over other Constructions.
							sqrDistance -= 500;
						}

						sortedList.Add(sqrDistance, buildable);
					}
				}
			}
		}

		//! Find closest Buildable of specific state from a specified collection.
		public static Buildable find<T>(IEnumerable<T> buildables, Vector3 position, BuildableState state, int maxTargets)
		{
			float closestSqrDistance = float.MaxValue;
			Buildable closest = null;
			foreach(T buildableT in buildables)
			{
				Buildable buildable = buildableT as Buildable;
				if(buildable.getState() == state)
				{
					if(buildable.getTargeterCount() <= maxTargets)
					{
						float sqrDistance = (buildable.getPosition() - position).sqrMagnitude;
						if(sqrDistance < closestSqrDistance)
						{
							closestSqrDistance = sqrDistance;
							closest = buildable;
						}
					}
				}
			}

			return closest;
		}

		//! Find closest buildable awaiting builder to control from a specified collection.
		public static Buildable findAwaitingBuilder<T>(IEnumerable<T> buildables, Character character)
		{
			float closestSqrDistance = float.MaxValue;
			Buildable closest = null;
			foreach(T buildableT in buildables)
			{
				Buildable buildable = buildableT as Buildable;
				if(buildable.isAwaitingBuilder())
				{
					if(buildable.getPotentialUserCount(character) == 0)
					{
						float sqrDistance = (buildable.getPosition() - character.getPosition()).sqrMagnitude;
						if(sqrDistance < closestSqrDistance)
						{
							closestSqrDistance = sqrDistance;
							closest = buildable;
						}
					}
				}
			}

			return closest;
		}
	}
}
