/*
 * If the character carries a traded resource and targets a merchant ship that is trading, unloads
 * the resource, gives it to the ship and returns true.
 */
namespace Planetbase
{
	public class AiRuleTrade : AiTargetRule
	{
		public override bool update(Character character)
		{
			Resource resource = character.getLoadedResource();
			if(resource != null)
			{
				if(resource.isTraded())
				{
					MerchantShip ship = character.getTargetSelectable() as MerchantShip;
					if(ship != null)
					{
						if(ship.isTrading())
						{
							character.unloadResource();
							ship.tradeResource(resource);
							return true;
						}
					}
				}
			}
			return false;
		}
	}
}
