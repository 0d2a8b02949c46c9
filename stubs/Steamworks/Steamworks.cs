// Stand-in for the Steamworks.NET binding and the SteamManager script: the sign-in and leaderboard
// service is not rebuilt. No client runs, so SteamManager.Initialized is false, calls that would reach
// the service return an empty handle (the default value), and CallResult never fires.
using UnityEngine;

public class SteamManager : MonoBehaviour {
	/// <summary>
	/// Fixed at false in this stub, unlike the SteamManager script, where it turns true once
	/// SteamAPI.Init succeeds.
	/// </summary>
	public static bool Initialized => false;
}

namespace Steamworks {
	public static class SteamAPI {
		/// <summary>
		/// Does nothing here, whereas the real call dispatches pending callbacks and call results.
		/// </summary>
		public static void RunCallbacks() {
		}
	}

	public static class SteamUserStats {
		public static SteamAPICall_t FindOrCreateLeaderboard(string pchLeaderboardName, ELeaderboardSortMethod eLeaderboardSortMethod, ELeaderboardDisplayType eLeaderboardDisplayType) {
			return default(SteamAPICall_t);
		}

		public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount) {
			return default(SteamAPICall_t);
		}

		public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd) {
			return default(SteamAPICall_t);
		}

		public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax) {
			pLeaderboardEntry = default(LeaderboardEntry_t);
			return false;
		}
	}

	public static class SteamFriends {
		public static string GetPersonaName() {
			// Gives an empty name in this stub, unlike Steamworks, which returns the signed-in
			// user's display name.
			return "";
		}

		public static string GetFriendPersonaName(CSteamID steamIDFriend) {
			return "";
		}
	}

	public static class SteamUser {
		public static CSteamID GetSteamID() {
			return default(CSteamID);
		}
	}

	// Holds the handle and callback it is given; with no client, no result arrives to call it with.
	public class CallResult<T> {
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);

		private SteamAPICall_t handle;
		private APIDispatchDelegate callback;

		public CallResult(APIDispatchDelegate func = null) {
			callback = func;
		}

		public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null) {
			handle = hAPICall;
			if (func != null) callback = func;
		}
	}

	public struct SteamAPICall_t {
	}

	public struct SteamLeaderboard_t {
	}

	public struct SteamLeaderboardEntries_t {
	}

	public struct CSteamID {
		private ulong m_SteamID;

		public bool Equals(CSteamID other) {
			return m_SteamID == other.m_SteamID;
		}
	}

	public struct LeaderboardFindResult_t {
		public SteamLeaderboard_t m_hSteamLeaderboard;
		public byte m_bLeaderboardFound;
	}

	public struct LeaderboardScoresDownloaded_t {
		public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
		public int m_cEntryCount;
	}

	public struct LeaderboardScoreUploaded_t {
		public byte m_bSuccess;
		public byte m_bScoreChanged;
		public int m_nScore;
		public int m_nGlobalRankNew;
	}

	public struct LeaderboardEntry_t {
		public CSteamID m_steamIDUser;
		public int m_nGlobalRank;
		public int m_nScore;
	}

	public enum ELeaderboardDataRequest {
		k_ELeaderboardDataRequestGlobal
	}

	public enum ELeaderboardDisplayType {
		k_ELeaderboardDisplayTypeTimeMilliSeconds
	}

	public enum ELeaderboardSortMethod {
		k_ELeaderboardSortMethodAscending
	}

	public enum ELeaderboardUploadScoreMethod {
		k_ELeaderboardUploadScoreMethodKeepBest
	}
}
