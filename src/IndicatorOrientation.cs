namespace Planetbase
{
	// How an indicator bar is drawn.
	public enum IndicatorOrientation
	{
		Horizontal,
		Vertical
	}
}
