namespace Planetbase
{
	// Character status indicators, indexing the character's indicator array and the status
	// recovery times of component types.
	public enum CharacterIndicator
	{
		Health,
		Morale,
		Nutrition,
		Hydration,
		Sleep,
		Oxygen,
		Condition,
		Count,
		EndOfList = Count
	}
}
