/*
 * Wraps a single value in an object so several holders can share and change it.
 */
namespace Planetbase
{
	/// <summary>
	/// Reference holder
	/// </summary>
	public class RefValue<T>
	{
		public RefValue(T value)
		{
			mValue = value;
		}

		public void set(T value)
		{
			mValue = value;
		}

		public T get()
		{
			return mValue;
		}

		private T mValue;
	}
}
