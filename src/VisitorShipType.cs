namespace Planetbase
{
	// Kinds of visitor ships; Count means none in particular.
	public enum VisitorShipType
	{
		Civilian,
		Military,
		Merchant,
		Count
	}
}
