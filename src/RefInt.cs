namespace Planetbase
{
	/// <summary>
	/// Integer reference
	/// </summary>
	public class RefInt: RefValue<int>
	{
		public RefInt(int value = 0) : base(value)
		{
		}
	}
}
