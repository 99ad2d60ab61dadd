namespace Planetbase
{
	// Module actions that play sounds; Ambient is the default one.
	public enum ModuleAction
	{
		Ambient,
		TurnStart,
		TurnLoop,
		TurnEnd,
		Release
	}
}
