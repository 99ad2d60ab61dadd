/*
 * Reports achievements to Steam through Steamworks.NET and mirrors completed ones in a local set
 * of class names. isAvailable() must run first: it initializes the Steam API, records the app id,
 * requests the user's stats and registers the callbacks. The callbacks fire only while tick()
 * pumps SteamAPI.RunCallbacks, and the stats callback fills the local set from Steam's stored
 * state. Until it arrives, isAchievementCompleted returns false even for achievements completed in
 * earlier sessions.
 */
using Steamworks;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	public class AchievementInterfaceSteam : AchievementInterface
	{
		private AppId_t mAppId;
		/// <summary>
		/// Kept in fields so the registered callbacks stay referenced for as long as this object
		/// lives.
		/// </summary>
		protected Callback<UserStatsReceived_t> mUserStatsReceived;
		protected Callback<UserAchievementStored_t> mAchievementStored;
		/// <summary>
		/// Holds achievement class names, the same strings passed to Steam as achievement ids.
		/// </summary>
		private HashSet<string> mCompletedAchievements = new HashSet<string>();
		
		public AchievementInterfaceSteam()
		{
			// empty
		}
		
		public override bool isAvailable()
		{
			// This is not a pure query: on success it initializes Steam, requests the user's stats
			// and registers the callbacks.
			bool result = SteamAPI.Init();
			
			if(result)
			{
				mAppId = SteamUtils.GetAppID();
				
				Debug.Log("SteamWorks initialized, AppId: " + mAppId);
				
				// A failed stats request is only logged; the backend still reports available, and
				// the local set stays empty.
				if(false == SteamUserStats.RequestCurrentStats())
				{
					Debug.LogWarning("Failed requesting steam user stats");
				}
				
				mUserStatsReceived = Callback<UserStatsReceived_t>.Create(onUserStatsReceived);
				mAchievementStored = Callback<UserAchievementStored_t>.Create(onAchievementStored);
			}
			
			return result;
		}
		
		public override void completeAchievement(Achievement achievement)
		{
			string name = achievement.GetType().Name;
			// The local set is updated before Steam is called, so the achievement counts as
			// completed for this session even if SetAchievement fails.
			mCompletedAchievements.Add(name);
			if(false == SteamUserStats.SetAchievement(name))
			{
				Debug.LogWarning("Failed to send achievement to steam: " + achievement.GetType().Name);
			}
			// Pushes the change to Steam; the outcome comes back later through
			// onAchievementStored.
			if(false == SteamUserStats.StoreStats())
			{
				Debug.LogWarning("Faled to store stats");
			}
		}
		
		public override bool isAchievementCompleted(Achievement achievement)
		{
			return mCompletedAchievements.Contains(achievement.GetType().Name);
		}
		
		public override void resetAllAchievements()
		{
			// Passing true resets achievements as well as stats; the local set is cleared after
			// both calls.
			if(false == SteamUserStats.ResetAllStats(true))
			{
				Debug.LogWarning("Faled to reset all stats");
			}
			if(false == SteamUserStats.StoreStats())
			{
				Debug.LogWarning("Faled to store stats");
			}
			
			mCompletedAchievements.Clear();
		}
		
		private void onUserStatsReceived(UserStatsReceived_t callback)
		{
			Debug.Log("Steam user stats received, game: " + callback.m_nGameID + ", status: " + callback.m_eResult);
			// Ignores callbacks from other app ids and those with failed results.
			if(callback.m_nGameID == mAppId.m_AppId &&  callback.m_eResult == EResult.k_EResultOK)
			{
				for(int achievementIndex = 0; achievementIndex < global::Planetbase.AchievementList.getCount(); ++achievementIndex)
				{
					Achievement achievement = global::Planetbase.AchievementList.get()[achievementIndex];
					string name = achievement.GetType().Name;
					
					bool achievementCompleted;
					// Only achievements registered in AchievementList are restored, each looked up
					// by its class name.
					SteamUserStats.GetAchievement(name, out achievementCompleted);
					if(achievementCompleted)
					{
						mCompletedAchievements.Add(name);
					}
				}
			}
		}
		
		private void onAchievementStored(UserAchievementStored_t callback)
		{
			if(callback.m_nGameID == mAppId.m_AppId)
			{
				Debug.Log("Steam achievement stored: " + callback.m_rgchAchievementName);
			}
		}
		
		public override void tick()
		{
			SteamAPI.RunCallbacks();
		}
		
		public override void destroy()
		{
			SteamAPI.Shutdown();
			Debug.Log("Shutting down steam");
		}
	}
}
