/*
 * Takes a carried resource that is not marked for trade to a buildable still awaiting that
 * resource type.
 */
using UnityEngine;

namespace Planetbase
{
	/// <summary>
	/// While the Character is carrying resource of a type that is currently being required for construction of some
	/// building, it will go deliver it there.
	/// </summary>
	public class AiRuleGoDeliverConstructionMaterials : AiRule
	{
		public AiRuleGoDeliverConstructionMaterials()
		{
		}

		override public bool update( Character character )
		{
			if ( character.isFitForCriticalWork() )
			{
				Resource resource = character.getLoadedResource();
				if ( resource != null && !resource.isTraded() )
				{
					Buildable buildable = Buildable.findAwaitingMaterials( character, resource.getResourceType() );
					if ( buildable != null )
					{
						// The target is jittered so carriers spread out: with a radius of 4, x and
						// z are each offset by a value in [-2, 2], and the arrival radius set
						// below is 2.
						var target = new Target( buildable, buildable.getPosition() + MathUtil.randFlatVector( buildable.getRadius() * 0.5f ) );
						target.setRadius( buildable.getRadius() * 0.5f );
						return goTarget( character, target, null, buildable.getBuildLocation() );
					}
				}
			}

			return false;
		}
	}
}
