namespace Planetbase
{
	/// <summary>
	/// Boolean reference
	/// </summary>
	public class RefBool: RefValue<bool>
	{
		public RefBool(bool value = false) : base(value)
		{
		}
	}
}
