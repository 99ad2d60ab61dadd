namespace Planetbase
{
	// Resources shared through a grid; the values index the grid's data.
	public enum GridResource
	{
		Power,
		Water
	}
}
