// Stand-in for Steam: SteamAPI. Init succeeds only where a Steam client would be running, which
// sets the environment variable SteamAppId for the game it starts.
using System;

namespace Steamworks
{
	public static class SteamAPI
	{
		internal static uint sAppId;
		internal static bool sInitialized;

		public static bool Init()
		{
			if (!sInitialized)
			{
				sInitialized = uint.TryParse(Environment.GetEnvironmentVariable("SteamAppId"), out sAppId) && sAppId != 0;
			}
			return sInitialized;
		}

		public static void RunCallbacks()
		{
			if (sInitialized)
			{
				CallbackDispatcher.run();
			}
		}

		// Drops the session: the user's stats, the queued results and the registered callbacks.
		public static void Shutdown()
		{
			sInitialized = false;
			sAppId = 0;
			SteamUserStats.clear();
			CallbackDispatcher.clear();
		}

		// Steamworks.NET throws when the API is used before Init.
		internal static void testIfAvailable()
		{
			if (!sInitialized)
			{
				throw new InvalidOperationException("Steamworks is not initialized.");
			}
		}
	}
}
