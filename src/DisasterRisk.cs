namespace Planetbase
{
	// Risk of a disaster on a planet.
	public enum DisasterRisk
	{
		None,
		Low,
		High
	}
}
