// Stand-in for Prime31's Play Game Services events (GPGManager): PlayGameServices raises them on the next frame.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public static class GPGManager
	{
		public static event Action<string> authenticationSucceededEvent;
		public static event Action<string> authenticationFailedEvent;
		public static event Action userSignedOutEvent;
		public static event Action<string> reloadDataForKeySucceededEvent;
		public static event Action<List<GPGScore>> loadScoresSucceededEvent;
		public static event Action<string, string> loadScoresFailedEvent;
		public static event Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
		public static event Action<string, string> submitScoreFailedEvent;
		public static event Action<string, bool> unlockAchievementSucceededEvent;
		public static event Action<string, bool> incrementAchievementSucceededEvent;
		public static event Action saveSnapshotSucceededEvent;
		public static event Action<string> saveSnapshotFailedEvent;
		public static event Action<GPGSnapshot> loadSnapshotSucceededEvent;
		public static event Action<string> loadSnapshotFailedEvent;

		internal static void OnAuthenticationSucceeded(string _PlayerId) { if (authenticationSucceededEvent != null) authenticationSucceededEvent(_PlayerId); }
		internal static void OnAuthenticationFailed(string _Error) { if (authenticationFailedEvent != null) authenticationFailedEvent(_Error); }
		internal static void OnUserSignedOut() { if (userSignedOutEvent != null) userSignedOutEvent(); }
		internal static void OnReloadDataForKeySucceeded(string _Key) { if (reloadDataForKeySucceededEvent != null) reloadDataForKeySucceededEvent(_Key); }
		internal static void OnLoadScoresSucceeded(List<GPGScore> _Scores) { if (loadScoresSucceededEvent != null) loadScoresSucceededEvent(_Scores); }
		internal static void OnLoadScoresFailed(string _LeaderboardId, string _Error) { if (loadScoresFailedEvent != null) loadScoresFailedEvent(_LeaderboardId, _Error); }
		internal static void OnSubmitScoreSucceeded(string _LeaderboardId, Dictionary<string, object> _Info) { if (submitScoreSucceededEvent != null) submitScoreSucceededEvent(_LeaderboardId, _Info); }
		internal static void OnSubmitScoreFailed(string _LeaderboardId, string _Error) { if (submitScoreFailedEvent != null) submitScoreFailedEvent(_LeaderboardId, _Error); }
		internal static void OnUnlockAchievementSucceeded(string _Id, bool _NewlyUnlocked) { if (unlockAchievementSucceededEvent != null) unlockAchievementSucceededEvent(_Id, _NewlyUnlocked); }
		internal static void OnIncrementAchievementSucceeded(string _Id, bool _NewlyUnlocked) { if (incrementAchievementSucceededEvent != null) incrementAchievementSucceededEvent(_Id, _NewlyUnlocked); }
		internal static void OnSaveSnapshotSucceeded() { if (saveSnapshotSucceededEvent != null) saveSnapshotSucceededEvent(); }
		internal static void OnSaveSnapshotFailed(string _Error) { if (saveSnapshotFailedEvent != null) saveSnapshotFailedEvent(_Error); }
		internal static void OnLoadSnapshotSucceeded(GPGSnapshot _Snapshot) { if (loadSnapshotSucceededEvent != null) loadSnapshotSucceededEvent(_Snapshot); }
		internal static void OnLoadSnapshotFailed(string _Error) { if (loadSnapshotFailedEvent != null) loadSnapshotFailedEvent(_Error); }
	}
}
