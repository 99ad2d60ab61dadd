namespace Planetbase
{
	// Security alert levels of the colony.
	public enum AlertState
	{
		NoAlert,
		YellowAlert,
		RedAlert
	}
}
