// Stand-in for Steamworks.NET's SteamUser, SteamFriends, SteamUtils and SteamUserStats (Steam is not available here).
using System;

namespace Steamworks {
	public static class SteamUser {
		public static CSteamID GetSteamID() {
			return new CSteamID(SteamStandIn.LocalSteamId);
		}
	}

	public static class SteamFriends {
		public static string GetPersonaName() {
			return SteamStandIn.LocalPersona;
		}
	}

	public static class SteamUtils {
		public static AppId_t GetAppID() {
			return new AppId_t(SteamStandIn.LocalAppId);
		}
	}

	// Achievements live in memory: one exists once it is first set. Its display name is its id.
	public static class SteamUserStats {
		public static bool RequestCurrentStats() {
			if (!SteamStandIn.initialized) {
				return false;
			}
			SteamStandIn.Post(new UserStatsReceived_t { m_nGameID = SteamStandIn.LocalAppId, m_eResult = EResult.k_EResultOK });
			return true;
		}

		/// <summary>
		/// No stats request is needed first, and any non-empty name is accepted; on Steam,
		/// SetAchievement fails before the stats arrive or for a name the app does not define.
		/// </summary>
		public static bool SetAchievement(string pchName) {
			if (!SteamStandIn.initialized || string.IsNullOrEmpty(pchName)) {
				return false;
			}
			var a = SteamStandIn.Find(pchName);
			if (a == null) {
				SteamStandIn.achievements.Add(a = new SteamStandIn.Achievement { name = pchName });
			}
			if (!a.achieved) {
				a.achieved = a.changed = true;
				a.unlockTime = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			}
			return true;
		}

		public static bool ClearAchievement(string pchName) {
			var a = SteamStandIn.Find(pchName);
			if (!SteamStandIn.initialized || a == null) {
				return false;
			}
			if (a.achieved) {
				a.achieved = false;
				a.changed = true;
				a.unlockTime = 0;
			}
			return true;
		}

		public static bool StoreStats() {
			if (!SteamStandIn.initialized) {
				return false;
			}
			foreach (var a in SteamStandIn.achievements) {
				if (a.changed) {
					a.changed = false;
					SteamStandIn.Post(new UserAchievementStored_t { m_nGameID = SteamStandIn.LocalAppId, m_rgchAchievementName = a.name });
				}
			}
			SteamStandIn.Post(new UserStatsStored_t { m_nGameID = SteamStandIn.LocalAppId, m_eResult = EResult.k_EResultOK });
			return true;
		}

		/// <summary>
		/// Counts only the achievements set so far, whereas Steam counts every achievement the app
		/// defines.
		/// </summary>
		public static uint GetNumAchievements() {
			return (uint)SteamStandIn.achievements.Count;
		}

		public static string GetAchievementName(uint iAchievement) {
			return iAchievement < SteamStandIn.achievements.Count ? SteamStandIn.achievements[(int)iAchievement].name : string.Empty;
		}

		public static string GetAchievementDisplayAttribute(string pchName, string pchKey) {
			return pchKey == "name" && SteamStandIn.Find(pchName) != null ? pchName : string.Empty;
		}

		public static bool GetAchievementAndUnlockTime(string pchName, out bool pbAchieved, out uint punUnlockTime) {
			var a = SteamStandIn.Find(pchName);
			pbAchieved = a != null && a.achieved;
			punUnlockTime = a != null ? a.unlockTime : 0;
			return a != null;
		}
	}
}
