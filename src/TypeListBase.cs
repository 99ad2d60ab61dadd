namespace Planetbase
{
	// Untyped base of every TypeList, so TypeListManager can keep them all in one list.
	public abstract class TypeListBase
	{
		public abstract void initStrings();
	}
}
