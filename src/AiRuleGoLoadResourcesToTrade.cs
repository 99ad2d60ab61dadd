/*
 * Sends a carrier who may go outside toward a resource marked for trade. This happens only while a
 * merchant ship is present, and only when the ship that resource is assigned to has fewer
 * characters heading for it than the cap.
 */
namespace Planetbase
{
	public class AiRuleGoLoadResourcesToTrade : AiRule
	{
		public AiRuleGoLoadResourcesToTrade()
		{
		}

		override public bool update( Character character )
		{
			if ( hasCarryPriority( character ) && canWork( character ) && SecurityManager.getInstance().isGoingOutsideAllowed() && Ship.getFirstOfType<MerchantShip>() != null )
			{
				Resource resource = Resource.findTraded( character );
				if ( resource != null )
				{
					Ship ship = Ship.find( resource.getTraderId() );
					if ( ship != null )
					{
						// Limit how many characters head for the ship, allowing more with each airlock.
						int maxTargeterCount = 3 + Module.getCategoryModules( Module.Category.Airlock ).Count * 2;
						if ( ship.getTargeterCount() < maxTargeterCount )
						{
							return goTarget( character, resource, ship );
						}
					}
				}
			}

			return false;
		}
	}
}
