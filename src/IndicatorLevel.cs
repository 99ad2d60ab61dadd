namespace Planetbase
{
	// Levels of an indicator, from worst to best; Indicator compares them by this order.
	public enum IndicatorLevel
	{
		Invalid,
		ExtremelyLow,
		// The critical level is the extremely low one.
		Critical = ExtremelyLow,
		VeryLow,
		Low,
		Suboptimal,
		Optimal
	}
}
