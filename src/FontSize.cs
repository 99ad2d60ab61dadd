namespace Planetbase
{
	// Font sizes in pixels at the reference screen height; GuiStyles scales them.
	public enum FontSize
	{
		Normal = 20,
		Large = 24,
		VeryLarge = 30,
		Huge = 40
	}
}
