/*
 * Gives each subclass one lazily created shared instance, which destroyInstance tears down and
 * clears so the next call builds a fresh one.
 */
namespace Planetbase
{
	public abstract class Singleton<T> where T : Singleton<T>, new()
	{
		public static T mInstance;

		public static T getInstance()
		{
			if (mInstance == null)
			{
				mInstance = new T();
			}
			return mInstance;
		}

		public static void destroyInstance()
		{
			if (mInstance != null)
			{
				mInstance.destroy();
				mInstance = null;
			}
		}

		public virtual void destroy()
		{
		}
	}
}
