namespace Planetbase
{
	// What an indicator measures, which decides how its value is shown.
	public enum IndicatorType
	{
		Normal,
		Progress,
		Condition,
		Oxygen,
		OxygenBalance,
		PowerGrid,
		WaterGrid,
		Storage,
		Cargo,
		Wind,
		Time,
		InterceptionChance
	}
}
