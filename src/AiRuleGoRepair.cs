/*
 * Sends a fit character with build priority to the buildable chosen by findBuildableToRepair, but
 * only when its hands match the repair. Hands must be empty if no repair resource is needed, or
 * hold that resource type if one is. Constructions get a target with their repair radius and floor
 * position. A component with an anchor point is approached at that point's position and rotation
 * instead.
 */
using UnityEngine;

namespace Planetbase
{
	/** Characters that can build will try to find stuff that needs building and go to it. */
	public class AiRuleGoRepair : AiRule
	{
		/** @copydoc AiRule.update */
		public override bool update(Character character)
		{
			if(character.isFitForWork() && hasBuildPriority(character))
			{
				Buildable buildable = findBuildableToRepair(character);
				
				if(buildable != null)
				{
					Target target = new Target(buildable);
					Construction construction = buildable as Construction;
					if(construction != null)
					{
						// Locks are ignored only when both the construction and the character are
						// inside.
						if((construction.getLocation() == Location.Interior) && (character.getLocation() == Location.Interior))
						{
							target.setFlag(Target.FlagIgnoreLocks);
						}
						
						target.setRadius(construction.getRepairRadius());
						target.setPosition(construction.getFloorPosition());
					}
					
					// Go repair.
					ResourceType repairResource = buildable.getRepairResource();
					if( ((repairResource == null) && !character.isLoaded()) ||
						((repairResource != null) && character.isCarrying(TypeList<ResourceType, ResourceTypeList>.find(repairResource.GetType().Name))) )
					{
						ConstructionComponent component = buildable as ConstructionComponent;
						if(component != null)
						{
							Transform anchorPoint = component.getAnchorPoint(-1);
							if(anchorPoint != null)
							{
								return goTarget(character, new Target(component, anchorPoint.position, anchorPoint.rotation), null, Location.Unknown);
							}
						}
						
						// Reached when the buildable is not a component or has no anchor point; a
						// buildable that is not a construction gets a target holding only itself.
						return goTarget(character, target, null, Location.Unknown);
					}
				}
			}
			
			return false;
		}
	}
}
