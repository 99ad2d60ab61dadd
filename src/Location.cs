namespace Planetbase
{
	// Where something is: inside the base or on the planet's surface. Saved as int.
	public enum Location
	{
		Interior,
		Exterior,
		Unknown
	}
}
