namespace Planetbase
{
	// Unity layers of the objects that modules place and test against.
	public enum Layer
	{
		Terrain = Constants.LayerTerrain,
		Items = Constants.LayerResources,
		Modules = Constants.LayerConstructions,
		Painted = Constants.LayerInteriorFloors,
		Props = Constants.LayerProps,
		Outdoors = Constants.LayerExteriorFloors,
		Trees = 23
	}
}
