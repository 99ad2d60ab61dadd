/*
 * Sends a fit character carrying a resource that is not marked for trade to a transformer that
 * findTransformer picks for that resource type. It aims at the transformer's first resource point
 * when one exists, and otherwise at the component itself. It returns false whenever any of these
 * conditions fails.
 */
namespace Planetbase
{
	public class AiRuleGoFillTransformers : AiRule
	{
		public AiRuleGoFillTransformers()
		{
		}

		override public bool update( Character character )
		{
			if ( character.isFitForCriticalWork() )
			{
				Resource resource = character.getLoadedResource();
				// Traded resources are left for AiRuleGoTradeLoadedResources, which delivers them
				// to the merchant ship.
				if ( resource != null && !resource.isTraded() )
				{
					ConstructionComponent transformer = ConstructionComponent.findTransformer( character, resource.getResourceType() );
					if ( transformer != null )
					{
						// Go to the first resource point, if there is one.
						var resourcePoint = transformer.getResourcePoint( 0 );
						if ( resourcePoint != null )
						{
							return goTarget( character, new Target( transformer, resourcePoint.position, resourcePoint.rotation ) );
						}
						else
						{
							return goTarget( character, transformer );
						}
					}
				}
			}

			return false;
		}
	}
}
