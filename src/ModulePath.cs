namespace Planetbase
{
	// Module flags of the landing spots of ships: large ships need the starport's entrance,
	// regular ones can also use a landing pad's front.
	public enum ModulePath
	{
		ConnectorFront = ModuleType.FlagLandingPad,
		ConnectorEntrance = ModuleType.FlagStarport
	}
}
