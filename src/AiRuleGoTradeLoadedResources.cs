/*
 * Sends a fit character who is carrying a traded resource to that resource's merchant ship, but
 * only when going outside is allowed.
 */
namespace Planetbase
{
	public class AiRuleGoTradeLoadedResources : AiRule
	{
		public AiRuleGoTradeLoadedResources()
		{
		}

		override public bool update( Character character )
		{
			if ( SecurityManager.getInstance().isGoingOutsideAllowed() && character.isFitForWork() )
			{
				Resource resource = character.getLoadedResource();
				if ( resource != null && resource.isTraded() )
				{
					// The as-cast yields null when the trader id resolves to a ship that is not a
					// MerchantShip, so the rule returns false.
					var merchantShip = Ship.find( resource.getTraderId() ) as MerchantShip;
					if ( merchantShip != null )
					{
						// The target is actually not the ship, but it's close to the trading position.
						return goTarget( character, new Target( merchantShip, merchantShip.getPosition() - merchantShip.getDirection() * merchantShip.getRadius() ) );
					}
				}
			}

			return false;
		}
	}
}
