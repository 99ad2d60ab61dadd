namespace Planetbase
{
	// Developer switch: when on, descriptions show extra internals and every interception succeeds.
	public class DebugManager : Singleton<DebugManager>
	{
		private bool mEnabled;

		public void toggle()
		{
			mEnabled = !mEnabled;
		}

		public bool showExtraDescriptionInfo()
		{
			return mEnabled;
		}

		public bool is100PercentInterceptionChance()
		{
			return mEnabled;
		}
	}
}
