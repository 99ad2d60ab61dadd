/*
 * Lazily creates and returns one shared BotAi; the class sets no rules itself.
 */
namespace Planetbase
{
	public class BotAi : BaseAi
	{
		private static BotAi mBotAi;

		public static BotAi getInstance()
		{
			if(mBotAi == null)
			{
				mBotAi = new BotAi();
			}
			return mBotAi;
		}
	}
}
