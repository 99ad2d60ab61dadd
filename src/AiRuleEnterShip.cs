/*
 * When the target is a VisitorShip, calls onReturnToShip and returns true; any other target gives
 * false.
 */
namespace Planetbase
{
	public class AiRuleEnterShip : AiTargetRule
	{
		public override bool update(Character character)
		{
			VisitorShip ship = character.getTargetSelectable() as VisitorShip;
			if(ship != null)
			{
				character.onReturnToShip();
				return true;
			}
			return false;
		}
	}
}
