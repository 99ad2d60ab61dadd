namespace Planetbase
{
	// Kinds of connection: a regular walkable corridor, or a cable.
	public enum ConnectionType
	{
		Regular,
		Cable
	}
}
