// Stand-in for Steam: SteamUtils.
namespace Steamworks
{
	public static class SteamUtils
	{
		public static AppId_t GetAppID()
		{
			SteamAPI.testIfAvailable();
			return new AppId_t(SteamAPI.sAppId);
		}
	}
}
