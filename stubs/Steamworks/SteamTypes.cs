// Stand-in for Steam: the value types of the Steam API that the game reads.
namespace Steamworks
{
	public struct AppId_t
	{
		public uint m_AppId;

		public AppId_t(uint value) { m_AppId = value; }

		public override string ToString() { return m_AppId.ToString(); }
	}

	public enum EResult
	{
		k_EResultOK = 1
	}

	// Sent when RequestCurrentStats has the user's stats and achievements.
	public struct UserStatsReceived_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	// Sent by StoreStats for each achievement it stored.
	public struct UserAchievementStored_t
	{
		public ulong m_nGameID;
		public string m_rgchAchievementName;
	}
}
