// Stand-in for Steam: SteamUserStats. The user's achievements live in memory for the session: there
// is no Steam server, so each session starts with none unlocked.
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamUserStats
	{
		static bool sStatsReceived;
		static readonly HashSet<string> sAchieved = new HashSet<string>();
		// Changed since the last StoreStats.
		static readonly HashSet<string> sUnstored = new HashSet<string>();

		public static bool RequestCurrentStats()
		{
			SteamAPI.testIfAvailable();
			sStatsReceived = true;
			CallbackDispatcher.post(new UserStatsReceived_t { m_nGameID = SteamAPI.sAppId, m_eResult = EResult.k_EResultOK });
			return true;
		}

		// Fails until the stats have been requested, as in Steam.
		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			SteamAPI.testIfAvailable();
			pbAchieved = sStatsReceived && sAchieved.Contains(pchName);
			return sStatsReceived;
		}

		public static bool SetAchievement(string pchName)
		{
			SteamAPI.testIfAvailable();
			if (!sStatsReceived)
			{
				return false;
			}
			if (sAchieved.Add(pchName))
			{
				sUnstored.Add(pchName);
			}
			return true;
		}

		public static bool ResetAllStats(bool bAchievementsToo)
		{
			SteamAPI.testIfAvailable();
			if (bAchievementsToo)
			{
				sAchieved.Clear();
				sUnstored.Clear();
			}
			return true;
		}

		// Queues a UserAchievementStored_t for each achievement unlocked since the last call.
		public static bool StoreStats()
		{
			SteamAPI.testIfAvailable();
			if (!sStatsReceived)
			{
				return false;
			}
			foreach (string name in sUnstored)
			{
				CallbackDispatcher.post(new UserAchievementStored_t { m_nGameID = SteamAPI.sAppId, m_rgchAchievementName = name });
			}
			sUnstored.Clear();
			return true;
		}

		internal static void clear()
		{
			sStatsReceived = false;
			sAchieved.Clear();
			sUnstored.Clear();
		}
	}
}
