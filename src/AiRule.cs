/*
 * Base class for AI rules, with shared helpers that move characters across the inside/outside
 * boundary. goTarget walks straight to the target when the character already shares its location.
 * Otherwise it goes through goToBestAirlock, which sends the character to an airlock's entry or
 * exit point and queues the real target, and optionally a final one, as the next stops. Other
 * helpers pick resources or damaged structures to visit, and the priority checks decide when a
 * character should take a task rather than leave it to free bots.
 */
using UnityEngine;

namespace Planetbase
{
	public abstract class AiRule
	{
		public enum Priority
		{
			HighPriorityOnly,
			EmptyOnly,
			All
		}
		
		private const float AirlockExtraRadius = 2.0f;

		public abstract bool update(Character character);

		/// <summary>
		/// A character inside heads for the airlock's entry point and any other for its exit point,
		/// always with radius 1.
		/// </summary>
		protected static Target getAirlockTarget(Module airlock, Character character)
		{
			Vector3 airlockTargetPosition = airlock.getPoint("exit_point").position;
			if(Location.Interior == character.getLocation())
			{
				airlockTargetPosition = airlock.getPoint("entry_point").position;
			}
			Target airlockTarget = new Target(airlock, airlockTargetPosition);
			airlockTarget.setRadius(1.0f);
			
			return airlockTarget;
		}
		
		/// <summary>
		/// Returns true whenever an airlock is found, even if the character is already waiting
		/// there and no new walk starts; false means no airlock exists.
		/// </summary>
		protected static bool goToBestAirlock(Character character, Selectable targetSelectable, Selectable finalTarget = null)
		{
			Module airlock = null;
			// From inside, pick the airlock nearest the target so the character exits close to it;
			// from outside, pick the one nearest the character.
			if(Location.Interior == character.getLocation())
			{
				airlock = Module.findClosestAirlock(character, targetSelectable.getPosition());
			}
			else
			{
				airlock = Module.findClosestAirlock(character, character.getPosition());
			}
			if(airlock != null)
			{
				if(!character.isWaitingForAirlock(airlock))
				{
					// The clash is only logged; the walk still starts.
					if(targetSelectable == finalTarget)
					{
						Debug.LogError("goToBestAirlock - Target is the same as final target");
					}

					// With a final target, the queued stops are the target and then the final
					// target.
					if(finalTarget != null)
					{
						character.startWalking(getAirlockTarget(airlock, character), new Selectable[]{targetSelectable, finalTarget});
					}
					else
					{
						character.startWalking(getAirlockTarget(airlock, character), targetSelectable);
					}
				}
				return true;
			}
			else
			{
				return false;
			}
		}
		
		protected static bool goToNearestAirlock(Character character)
		{
			Module airlock = Module.findClosestAirlock(character, character.getPosition());
			// Only an airlock with fewer than 5 interactions qualifies, and a character that needs
			// oxygen goes only to a breathable one.
			if(airlock != null && airlock.getInteractionCount() < GameplayConstants.MaxAirlockInteractions)
			{
				// Check if oxygen is required
				if(airlock.isBreathable() || !character.requiresOxygen())
				{
					if(!character.isWaitingForAirlock(airlock))
					{
						character.startWalking(getAirlockTarget(airlock, character), (Selectable[])null);
					}
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// The reach radius sums both radii so the walk ends at the resource's edge; an embedded
		/// resource uses its container's parent radius instead.
		/// </summary>
		protected static bool goGetResource(Character character, ResourceType resourceType, Selectable finalTarget = null)
		{
			Resource resource = Resource.findAvailable(character, character.getLocation(), resourceType);
			if(resource != null)
			{
				float radius = resource.getRadius() + character.getRadius();
				if(resource.isEmbedded())
				{
					radius = resource.getContainer().getParent().getRadius() + character.getRadius();
					
					ConstructionComponent constructionComponent = resource.getContainer().getParent() as ConstructionComponent;
					if(constructionComponent != null)
					{
						// When a construction component has a resource point, the character goes
						// to that exact spot and facing, which Target.isReached requires to within
						// 5 degrees.
						Transform targetPoint = constructionComponent.getResourcePoint(0);
						if(targetPoint != null)
						{
							return goTarget(character, new Target(resource, targetPoint.position, targetPoint.rotation), finalTarget);
						}
					}
				}
			
				return goTarget(character, new Target(resource, radius), finalTarget);
			}
			
			return false;
		}
		
		/// <summary>
		/// The radius sums the target and character radii, e.g. 1.5 + 0.5 ends the walk within 2
		/// units.
		/// </summary>
		protected static bool goTarget(Character character, Selectable targetSelectable, Selectable finalTarget = null, Location overrideLocation = Location.Unknown)
		{
			Target target = new Target(targetSelectable);
			target.setRadius(targetSelectable.getRadius() + character.getRadius());
			return goTarget(character, target, finalTarget, overrideLocation);
		}
		
		protected static bool goTarget(Character character, Target target, Selectable finalTarget = null, Location overrideLocation = Location.Unknown)
		{
			Selectable targetSelectable = target.getSelectable();
			// Location.Unknown means no override, so the target's own location is used.
			Location targetLocation = Location.Unknown == overrideLocation ? target.getLocation() : overrideLocation;
			if(character.getLocation() == targetLocation)
			{
				character.startWalking(target, finalTarget);
				return true;
			}
			else
			{
				// A character already waiting for any airlock is left alone and still counts as
				// handled.
				if(character.isWaitingForAirlock())
				{
					return true;
				}else
				{
					return goToBestAirlock(character, targetSelectable, finalTarget);
				}
			}
		}
		
		/// <summary>
		/// Damaged components are preferred, but only in operational constructions the character
		/// can survive; whole constructions are searched only when going outside is allowed.
		/// </summary>
		protected static Buildable findBuildableToRepair(Character character)
		{
			Buildable result = null;
			
			ConstructionComponent damagedConstructionComponent = ConstructionComponent.findDamaged(character, character.getSpecialization());
			if(damagedConstructionComponent != null)
			{
				Construction damagedConstruction = damagedConstructionComponent.getParentConstruction();
				if(damagedConstruction.isOperational() && damagedConstruction.isSurvivable(character))
				{
					result = damagedConstructionComponent;
				}
			}
			
			if(result == null && SecurityManager.getInstance().isGoingOutsideAllowed())
			{
				result = Construction.findDamaged(character, character.getSpecialization());
			}
				
			return result;
		}
	
		public bool canWork(Character character)
		{
			return
				character.isFitForWork() &&
				!character.isLoaded();
		}
	
		/// <summary>
		/// Building needs the stricter critical-work fitness; both checks refuse a loaded
		/// character.
		/// </summary>
		public bool canBuild(Character character)
		{
			return
				character.isFitForCriticalWork() &&
				!character.isLoaded();
		}
	
		public bool hasCarryPriority(Character character)
		{
			// True for bots, and for any character when no carrier bot is free.
			return
				character is Bot ||
				!Bot.anyFree(Specialization.FlagCarrier);
		}
	
		public bool hasBuildPriority(Character character)
		{
			// A character that isn't a builder always qualifies; otherwise only a bot does, or any
			// character when no builder bot is free.
			return
				!character.hasFlag(Specialization.FlagBuilder) ||
				character is Bot ||
				!Bot.anyFree(Specialization.FlagBuilder);
		}
	
		public bool hasMinePriority(Character character)
		{
			return
				character is Bot ||
				!Bot.anyFree(Specialization.FlagMiner);
		}
		
		public override string ToString()
		{
			string ruleName = GetType().Name;
			const string prefix = "AiRule";
			// Drops the six-character prefix, so a rule class named AiRuleX reads as "X".
			return ruleName.Substring(prefix.Length);
		}
	}
}
