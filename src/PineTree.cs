namespace Planetbase
{
	//! Pine tree.
	public class PineTree : Tree
	{
	}
}
