// Stand-in for Steamworks.NET's value types and callback structs (Steam is not available here).
namespace Steamworks {
	public struct AppId_t {
		public static readonly AppId_t Invalid = new AppId_t(0);
		public uint m_AppId;

		public AppId_t(uint value) {
			m_AppId = value;
		}

		public override string ToString() {
			return m_AppId.ToString();
		}
	}

	public struct CSteamID {
		private readonly ulong m_SteamID;

		public CSteamID(ulong id) {
			m_SteamID = id;
		}

		public override string ToString() {
			return m_SteamID.ToString();
		}
	}

	/// <summary>
	/// Only OK is defined here; Steamworks.NET's EResult lists many more result codes.
	/// </summary>
	public enum EResult {
		k_EResultOK = 1
	}

	public struct UserStatsReceived_t {
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserStatsStored_t {
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserAchievementStored_t {
		public ulong m_nGameID;
		public string m_rgchAchievementName;
		public uint m_nCurProgress;
		public uint m_nMaxProgress;
	}
}
