namespace Planetbase
{
	// A character outside with nothing else to do heads for the nearest airlock it can use.
	public class AiRuleGoInterior : AiRule
	{
		public override bool update(Character character)
		{
			if (character.getLocation() == Location.Exterior)
			{
				return goToNearestAirlock(character);
			}

			return false;
		}
	}
}
