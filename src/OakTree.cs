namespace Planetbase
{
	//! Oak tree.
	public class OakTree : Tree
	{
	}
}
