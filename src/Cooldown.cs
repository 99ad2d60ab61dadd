namespace Planetbase
{
	// Hold a reference to an object and an expiration time, used as a cooldown timer.
	public class Cooldown
	{
		private object mObject;
		private float mTime;

		public Cooldown(object refObject, float time)
		{
			mObject = refObject;
			mTime = time;
		}

		public object getObject()
		{
			return mObject;
		}

		public float getTime()
		{
			return mTime;
		}

		public void setTime(float time)
		{
			mTime = time;
		}
	}
}
