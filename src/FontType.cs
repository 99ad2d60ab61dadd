namespace Planetbase
{
	// Fonts of the GUI: the main font or the titles font.
	public enum FontType
	{
		Normal,
		Title
	}
}
