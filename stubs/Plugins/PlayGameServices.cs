// Stand-in for Prime31's Play Game Services plugin: a local player signs in; snapshots are files in a folder,
// achievements and scores are kept as reported in a JSON file there and read back.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Prime31
{
	public enum GPGLeaderboardTimeScope { Today = 1, Week = 2, AllTime = 3 }

	public enum GPGSnapshotConflictPolicy { MANUAL, LONGEST_PLAYED_TIME, MOST_RECENTLY_MODIFIED }

	public class GPGPlayerInfo
	{
		public string playerId;
		public string name;
	}

	public class GPGScore
	{
		public string leaderboardId;
		public string playerId;
		public string displayName;
		public string avatarUrl;
		public long value;
		public long rank;
	}

	public class GPGSnapshot
	{
		public bool hasDataAvailable;
		public byte[] snapshotData;
	}

	public class GPGAchievementMetadata
	{
		public string achievementId;
		// Fraction done, 0..1 (the game multiplies it by 100); one increment step is one percent.
		public float progress;
	}

	public static class PlayGameServices
	{
		/// <summary>
		/// Every achievement here needs 100 steps to unlock, while on Play Games each incremental
		/// achievement has its own step count set with the achievement.
		/// </summary>
		const int StepsToUnlock = 100;
		static bool m_bSignedIn;
		static string m_sPlayerId;
		static string m_sPlayerName;

		static string Folder { get { return PlayGameServicesStandIn.Folder ?? Path.Combine(Application.persistentDataPath, "gpg"); } }

		#region SIGN-IN
		public static void attemptSilentAuthentication() { SignIn(); }
		public static void authenticate() { SignIn(); }

		// The local player is signed in on the next frame, then the achievement data counts as loaded.
		static void SignIn()
		{
			string sId = PlayGameServicesStandIn.PlayerId, sName = PlayGameServicesStandIn.PlayerName;
			Driver.Post(() =>
			{
				if (string.IsNullOrEmpty(sId)) { GPGManager.OnAuthenticationFailed("Sign-in failed: no local player"); return; }
				m_bSignedIn = true;
				m_sPlayerId = sId;
				m_sPlayerName = sName;
				GPGManager.OnAuthenticationSucceeded(sId);
				GPGManager.OnReloadDataForKeySucceeded("GPGModelAllAchievementMetadataKey");
			});
		}

		public static void signOut()
		{
			SignOutQuietly();
			Driver.Post(GPGManager.OnUserSignedOut);
		}

		internal static void SignOutQuietly()
		{
			m_bSignedIn = false;
			m_sPlayerId = m_sPlayerName = null;
		}

		public static bool isSignedIn() { return m_bSignedIn; }

		public static GPGPlayerInfo getLocalPlayerInfo()
		{
			return m_bSignedIn ? new GPGPlayerInfo { playerId = m_sPlayerId, name = m_sPlayerName } : null;
		}
		#endregion

		#region SNAPSHOTS
		static string SnapshotPath(string _Name)
		{
			foreach (char c in Path.GetInvalidFileNameChars()) _Name = _Name.Replace(c, '_');
			return Path.Combine(Folder, _Name + ".snapshot");
		}

		// Writes the data now and answers on the next frame.
		public static void saveSnapshot(string _Name, bool _CreateIfMissing, byte[] _Data, string _Description, GPGSnapshotConflictPolicy _Policy)
		{
			// _Description and _Policy are ignored here and the data goes only to a local file,
			// whereas Play Games keeps saved games in the cloud and uses the conflict policy to
			// settle conflicting versions.
			string sError = null;
			if (!m_bSignedIn) sError = "Not signed in";
			else if (string.IsNullOrEmpty(_Name)) sError = "No snapshot name";
			else
			{
				string sPath = SnapshotPath(_Name);
				if (!_CreateIfMissing && !File.Exists(sPath)) sError = "Snapshot " + _Name + " does not exist";
				else
				{
					try { Directory.CreateDirectory(Folder); File.WriteAllBytes(sPath, _Data ?? new byte[0]); }
					catch (Exception e) { sError = e.Message; }
				}
			}
			if (sError != null) Driver.Post(() => GPGManager.OnSaveSnapshotFailed(sError));
			else Driver.Post(GPGManager.OnSaveSnapshotSucceeded);
		}

		// Reads the data now and answers on the next frame; no file means no data yet.
		public static void loadSnapshot(string _Name)
		{
			if (!m_bSignedIn || string.IsNullOrEmpty(_Name))
			{
				string sReason = m_bSignedIn ? "No snapshot name" : "Not signed in";
				Driver.Post(() => GPGManager.OnLoadSnapshotFailed(sReason));
				return;
			}
			GPGSnapshot coSnapshot = new GPGSnapshot();
			string sPath = SnapshotPath(_Name);
			try
			{
				if (File.Exists(sPath)) { coSnapshot.snapshotData = File.ReadAllBytes(sPath); coSnapshot.hasDataAvailable = true; }
			}
			catch (Exception e)
			{
				string sError = e.Message;
				Driver.Post(() => GPGManager.OnLoadSnapshotFailed(sError));
				return;
			}
			Driver.Post(() => GPGManager.OnLoadSnapshotSucceeded(coSnapshot));
		}
		#endregion

		#region KEPT DATA
		// games.json: {"achievements": {playerId: {achievementId: steps}}, "scores": {leaderboardId: {playerId: {"name", "value", "time"}}}}
		static string StatePath { get { return Path.Combine(Folder, "games.json"); } }

		static Dictionary<string, object> LoadState()
		{
			Dictionary<string, object> vState = null;
			if (File.Exists(StatePath)) vState = Json.decode(File.ReadAllText(StatePath)) as Dictionary<string, object>;
			return vState ?? new JsonObject();
		}

		static void SaveState(Dictionary<string, object> _State)
		{
			Directory.CreateDirectory(Folder);
			File.WriteAllText(StatePath, Json.encode(_State));
		}

		static Dictionary<string, object> Section(Dictionary<string, object> _Parent, string _Key)
		{
			object oChild;
			if (!_Parent.TryGetValue(_Key, out oChild) || !(oChild is Dictionary<string, object>))
			{
				oChild = new JsonObject();
				_Parent[_Key] = oChild;
			}
			return (Dictionary<string, object>)oChild;
		}
		#endregion

		#region ACHIEVEMENTS
		public static void unlockAchievement(string _AchievementId, bool _ShowsCompletionNotification)
		{
			bool bNewly;
			if (AddSteps(_AchievementId, StepsToUnlock, out bNewly))
				Driver.Post(() => GPGManager.OnUnlockAchievementSucceeded(_AchievementId, bNewly));
		}

		public static void incrementAchievement(string _AchievementId, int _NumSteps)
		{
			bool bNewly;
			if (AddSteps(_AchievementId, Math.Max(0, _NumSteps), out bNewly))
				Driver.Post(() => GPGManager.OnIncrementAchievementSucceeded(_AchievementId, bNewly));
		}

		// Adds steps (capped at the unlock) to the signed-in player's achievement and keeps them.
		static bool AddSteps(string _AchievementId, int _Steps, out bool _NewlyUnlocked)
		{
			_NewlyUnlocked = false;
			if (!m_bSignedIn || string.IsNullOrEmpty(_AchievementId))
			{
				Debug.LogWarning("[PlayGameServices] Achievement " + _AchievementId + " not reported: not signed in");
				return false;
			}
			Dictionary<string, object> vState = LoadState();
			Dictionary<string, object> vMine = Section(Section(vState, "achievements"), m_sPlayerId);
			object oSteps;
			int nOld = vMine.TryGetValue(_AchievementId, out oSteps) ? Convert.ToInt32(oSteps) : 0;
			int nNew = Math.Min(StepsToUnlock, nOld + _Steps);
			vMine[_AchievementId] = nNew;
			SaveState(vState);
			_NewlyUnlocked = nOld < StepsToUnlock && nNew >= StepsToUnlock;
			return true;
		}

		public static List<GPGAchievementMetadata> getAllAchievementMetadata()
		{
			List<GPGAchievementMetadata> vResult = new List<GPGAchievementMetadata>();
			if (!m_bSignedIn) return vResult;
			foreach (KeyValuePair<string, object> kv in Section(Section(LoadState(), "achievements"), m_sPlayerId))
				vResult.Add(new GPGAchievementMetadata { achievementId = kv.Key, progress = Math.Min(StepsToUnlock, Convert.ToInt32(kv.Value)) / (float)StepsToUnlock });
			return vResult;
		}

		/// <summary>
		/// Only logs a line here; the plugin opens the Play Games achievements screen.
		/// </summary>
		public static void showAchievements()
		{
			Debug.Log("[PlayGameServices] Achievements panel shown (" + getAllAchievementMetadata().Count + " achievements)");
		}
		#endregion

		#region LEADERBOARDS
		// Keeps the player's best score of the leaderboard.
		public static void submitScore(string _LeaderboardId, long _Score, string _Tag)
		{
			// _Tag is not stored here, while Play Games keeps a submitted score's tag with the
			// score.
			if (!m_bSignedIn || string.IsNullOrEmpty(_LeaderboardId))
			{
				string sError = m_bSignedIn ? "No leaderboard id" : "Not signed in";
				Driver.Post(() => GPGManager.OnSubmitScoreFailed(_LeaderboardId, sError));
				return;
			}
			Dictionary<string, object> vState = LoadState();
			Dictionary<string, object> vBoard = Section(Section(vState, "scores"), _LeaderboardId);
			object oEntry;
			Dictionary<string, object> vEntry = vBoard.TryGetValue(m_sPlayerId, out oEntry) ? oEntry as Dictionary<string, object> : null;
			bool bNewBest = vEntry == null || Convert.ToInt64(vEntry["value"]) < _Score;
			if (bNewBest)
			{
				vBoard[m_sPlayerId] = new JsonObject { { "name", m_sPlayerName }, { "value", _Score }, { "time", DateTimeOffset.UtcNow.ToUnixTimeSeconds() } };
				SaveState(vState);
			}
			Dictionary<string, object> vInfo = new Dictionary<string, object> { { "leaderboardId", _LeaderboardId }, { "playerId", m_sPlayerId }, { "score", _Score }, { "newBest", bNewBest } };
			Driver.Post(() => GPGManager.OnSubmitScoreSucceeded(_LeaderboardId, vInfo));
		}

		// Answers with the kept scores of the leaderboard in the time scope, best first; every kept player counts.
		public static void loadScoresForLeaderboard(string _LeaderboardId, GPGLeaderboardTimeScope _TimeScope, bool _IsSocial, bool _PersonalWindow)
		{
			// _IsSocial and _PersonalWindow are ignored here; Today keeps scores with today's UTC
			// date and Week those from the last seven days, while Play Games resets its daily and
			// weekly boards at set times.
			if (!m_bSignedIn)
			{
				Driver.Post(() => GPGManager.OnLoadScoresFailed(_LeaderboardId, "Not signed in"));
				return;
			}
			List<GPGScore> vScores = new List<GPGScore>();
			long lNow = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			foreach (KeyValuePair<string, object> kv in Section(Section(LoadState(), "scores"), _LeaderboardId ?? string.Empty))
			{
				Dictionary<string, object> vEntry = kv.Value as Dictionary<string, object>;
				if (vEntry == null) continue;
				long lTime = vEntry.ContainsKey("time") ? Convert.ToInt64(vEntry["time"]) : 0;
				if (_TimeScope == GPGLeaderboardTimeScope.Today && DateTimeOffset.FromUnixTimeSeconds(lTime).UtcDateTime.Date != DateTime.UtcNow.Date) continue;
				if (_TimeScope == GPGLeaderboardTimeScope.Week && lNow - lTime > 7 * 24 * 3600) continue;
				bool bLocal = kv.Key == m_sPlayerId;
				vScores.Add(new GPGScore
				{
					leaderboardId = _LeaderboardId,
					playerId = kv.Key,
					displayName = bLocal ? m_sPlayerName : vEntry.ContainsKey("name") ? Convert.ToString(vEntry["name"]) : kv.Key,
					avatarUrl = PlayGameServicesStandIn.AvatarUrlBase + Uri.EscapeDataString(kv.Key) + ".jpg",
					value = Convert.ToInt64(vEntry["value"])
				});
			}
			vScores.Sort((a, b) => b.value.CompareTo(a.value));
			for (int i = 0; i < vScores.Count; i++) vScores[i].rank = i + 1;
			Driver.Post(() => GPGManager.OnLoadScoresSucceeded(vScores));
		}

		/// <summary>
		/// Only logs here; the plugin opens the Play Games leaderboard screen.
		/// </summary>
		public static void showLeaderboard(string _LeaderboardId)
		{
			Debug.Log("[PlayGameServices] Leaderboard panel shown: " + _LeaderboardId);
		}

		/// <summary>
		/// Only logs here; the plugin opens the list of leaderboards.
		/// </summary>
		public static void showLeaderboards()
		{
			Debug.Log("[PlayGameServices] Leaderboards panel shown");
		}
		#endregion
	}
}
