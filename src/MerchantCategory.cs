namespace Planetbase
{
	// Kinds of merchants, and the kind of goods each one trades.
	public enum MerchantCategory
	{
		Food,
		Industrial,
		Electronics,
		RawMaterial,
		Medical
	}
}
