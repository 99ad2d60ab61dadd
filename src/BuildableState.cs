namespace Planetbase
{
	// Construction states of a buildable. Saved as int.
	public enum BuildableState
	{
		Placing,
		Placed,
		Building,
		Built,
		Reserved
	}
}
