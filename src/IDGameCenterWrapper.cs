/*
 * Base singleton for a game-services layer: it tracks login state, friend and app-friend lists,
 * the best score per leaderboard and achievement percentages, and reports outcomes through static
 * events. Most service calls are empty virtual methods, and the base supplies defaults: never
 * logged in, with the device name as identity. Awake on the singleton restores cached scores and
 * achievements from secure player prefs. Pausing or quitting writes them back, and OnDestroy
 * clears the static request queues. Subclasses raise the events through the protected Fire
 * helpers, which copy the delegate before the null check.
 */
using Prime31;
using System;
using System.Collections.Generic;
using UnityEngine;

public class IDGameCenterWrapper : TSingleton<IDGameCenterWrapper>
{
    /// <summary>
    /// Every event is static, so subscribers attach to the class rather than to an instance, and a
    /// subscription outlives any single wrapper object.
    /// </summary>
    public static event Action EventStartLoggingIn;

    public static event Action EventLogInSuccess;

    public static event Action EventLoggedForTheFirstTime;

    public static event Action<string> EventLogInFailed;

    public static event Action EventLogOutSuccess;

    /// <summary>
    /// The first argument is the leaderboard ID the app-friend list was fetched for, and the
    /// dictionary is keyed by player ID.
    /// </summary>
    public static event Action<string, Dictionary<string, IDGameCenterUserData>> EventRetrieveAppFriendsSuccess;

    /// <summary>
    /// Carries the leaderboard ID and an error text. OnDestroy sends "OnDestroy" as the error when
    /// a retrieval is still running.
    /// </summary>
    public static event Action<string, string> EventRetrieveAppFriendsFailed;

    public static event Action<Dictionary<string, IDGameCenterUserData>> EventRetrieveFriendsSuccess;

    public static event Action<string> EventRetrieveFriendsFailed;

    public static event Action<string> EventReportScoreSuccess;

    public static event Action<string> EventReportScoreFailed;

    public static event Action<IDGameCenterUserData> EventRetrievedUserScoreSuccess;

    public static event Action<string> EventRetrievedUserScoreFailed;

    public static event Action<IDGameCenterUserData> EventLocalPlayerScoreRetrievedSuccess;

    public static event Action<string, string> EventLocalPlayerScoreRetrievedFailed;

    public static event Action<string, Texture2D> EventRetrieveUserAvatarSuccess;

    public static event Action<string, string> EventRetrieveUserAvatarFailed;

    /// <summary>
    /// Reports an achievement ID together with its completion percentage, where 100 means complete
    /// (see IsAchievementCompleted).
    /// </summary>
    public static event Action<string, float> EventAchievementInitialized;

    /// <summary>
    /// Default name used when no subclass overrides it.
    /// </summary>
    public virtual string ServiceName
    {
        get
        {
            return "Unity Editor";
        }
    }

    public virtual string ShortServiceName
    {
        get
        {
            return "U3D";
        }
    }

    /// <summary>
    /// These counts read the static request queues, so they are shared by every instance and cover
    /// all pending requests.
    /// </summary>
    public static int NumFIFOUsersAvatar
    {
        get
        {
            return IDGameCenterWrapper.m_vFIFOUsersAvatar.Count;
        }
    }

    public static int NumFIFOUsersScores
    {
        get
        {
            return IDGameCenterWrapper.m_vFIFOUsersScores.Count;
        }
    }

    public static int NumFIFOUsersInfo
    {
        get
        {
            return IDGameCenterWrapper.m_vFIFOUsersInfo.Count;
        }
    }

    public static int NumFIFOUsersAliases
    {
        get
        {
            return IDGameCenterWrapper.m_vFIFOUsersAliases.Count;
        }
    }

    /// <summary>
    /// Read from the static RetrieveAppFriendsData object rather than from instance state.
    /// </summary>
    public static bool IsRetrievingAppFriends
    {
        get
        {
            return IDGameCenterWrapper.m_RetrievingAppFriendsState.IsRetrievingAppFriends;
        }
    }

    /// <summary>
    /// Only the instance that TSingleton holds as the singleton restores the caches, after
    /// base.Awake has run. Any other copy skips the loading step.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        if (TSingleton<IDGameCenterWrapper>.singleton == this)
        {
            this.LoadCachedScores();
            this.LoadCachedAchievements();
        }
    }

    /// <summary>
    /// The static queues are cleared only when the singleton itself is destroyed. A running
    /// app-friends retrieval receives a failure event, so listeners waiting on it get an answer.
    /// </summary>
    protected override void OnDestroy()
    {
        if (TSingleton<IDGameCenterWrapper>.singleton == this)
        {
            IDGameCenterWrapper.m_vFIFOUsersAvatar.Clear();
            IDGameCenterWrapper.m_vFIFOUsersInfo.Clear();
            IDGameCenterWrapper.m_vFIFOUsersScores.Clear();
            IDGameCenterWrapper.m_vFIFOUsersAliases.Clear();
            if (IDGameCenterWrapper.m_RetrievingAppFriendsState.IsRetrievingAppFriends)
            {
                this.FireEventRetrieveAppFriendsFailed(IDGameCenterWrapper.m_RetrievingAppFriendsState.LeaderboardID, "OnDestroy");
            }
        }
        base.OnDestroy();
    }

    /// <summary>
    /// Saves only when the app pauses (bPause true). Resuming writes nothing.
    /// </summary>
    protected virtual void OnApplicationPause(bool bPause)
    {
        if (bPause)
        {
            this.SaveCashedScores();
            this.SaveCashedAchievements();
        }
    }

    /// <summary>
    /// Quitting saves the same two caches that pausing does.
    /// </summary>
    protected virtual void OnApplicationQuit()
    {
        this.SaveCashedScores();
        this.SaveCashedAchievements();
    }

    /// <summary>
    /// The base service always reports ready.
    /// </summary>
    public virtual bool IsServiceReady
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Stored as 0 or 1 in plain PlayerPrefs under "GC_Canceled", so the flag persists across
    /// sessions.
    /// </summary>
    public bool WasCancelPressed
    {
        get
        {
            return PlayerPrefs.GetInt("GC_Canceled", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("GC_Canceled", value ? 1 : 0);
        }
    }

    /// <summary>
    /// The base always returns false, so IsLocalPlayerID and CheckCanSubmitData fail here unless a
    /// subclass overrides it.
    /// </summary>
    public virtual bool IsLoggedIn
    {
        get
        {
            return false;
        }
    }

    public bool IsLogging
    {
        get
        {
            return this.m_bIsLogging;
        }
        protected set
        {
            this.m_bIsLogging = value;
        }
    }

    /// <summary>
    /// Kept in secure prefs under "LoggedToGC". Any stored value above 0 counts as true.
    /// </summary>
    public static bool HasLoggedToGC
    {
        get
        {
            return PlayerPrefsWrapper.GetIntSecure("LoggedToGC", 0) > 0;
        }
        set
        {
            PlayerPrefsWrapper.SetIntSecure("LoggedToGC", value ? 1 : 0);
        }
    }

    public virtual void LogIn()
    {
    }

    public virtual void LogOut()
    {
    }

    /// <summary>
    /// Writes the persistent flag before firing the event, so handlers already see HasLoggedToGC as
    /// true.
    /// </summary>
    protected virtual void EvLoggedToGCForTheFirstTime()
    {
        PlayerPrefsWrapper.SetIntSecure("LoggedToGC", 1);
        Action loggedForTheFirstTime = IDGameCenterWrapper.EventLoggedForTheFirstTime;
        if (loggedForTheFirstTime != null)
        {
            loggedForTheFirstTime();
        }
    }

    /// <summary>
    /// The event is copied into a local first, so an unsubscribe between the null check and the
    /// call cannot leave a null delegate to invoke.
    /// </summary>
    protected void FireEventLogInSuccess()
    {
        Action logInSuccess = IDGameCenterWrapper.EventLogInSuccess;
        if (logInSuccess != null)
        {
            logInSuccess();
        }
    }

    protected void FireEventLogInFailed(string strError)
    {
        Action<string> logInFailed = IDGameCenterWrapper.EventLogInFailed;
        if (logInFailed != null)
        {
            logInFailed(strError);
        }
    }

    protected void FireEventLogOutCompleted()
    {
        Action logOutSuccess = IDGameCenterWrapper.EventLogOutSuccess;
        if (logOutSuccess != null)
        {
            logOutSuccess();
        }
    }

    protected void FireEventStartLoggingIn()
    {
        Action eventStartLoggingIn = IDGameCenterWrapper.EventStartLoggingIn;
        if (eventStartLoggingIn != null)
        {
            eventStartLoggingIn();
        }
    }

    /// <summary>
    /// Needs both a login and an exact match on the identifier. With the base IsLoggedIn, it is
    /// false for every ID.
    /// </summary>
    public bool IsLocalPlayerID(string strPlayerID)
    {
        return this.IsLoggedIn && this.PlayerIdentifier == strPlayerID;
    }

    /// <summary>
    /// The default identity is the device name with an "ID_" prefix, for example device "Tab" gives
    /// "ID_Tab".
    /// </summary>
    public virtual string PlayerIdentifier
    {
        get
        {
            return "ID_" + SystemInfo.deviceName;
        }
    }

    public virtual string PlayerAlias
    {
        get
        {
            return SystemInfo.deviceName;
        }
    }

    public virtual void LoadProfilePhotoForLocalPlayer()
    {
    }

    protected virtual void SendGCAlias()
    {
    }

    public int NumFriends
    {
        get
        {
            return this.m_vFriends.Count;
        }
    }

    public int NumAppFriends
    {
        get
        {
            return this.m_vAppFriends.Count;
        }
    }

    /// <summary>
    /// Returns a new dictionary, so callers can add or remove entries without touching m_vFriends.
    /// The values are the same objects that are stored.
    /// </summary>
    public Dictionary<string, IDGameCenterUserData> GetAllFriends()
    {
        return new Dictionary<string, IDGameCenterUserData>(this.m_vFriends);
    }

    /// <summary>
    /// A null or empty ID returns false without a dictionary lookup. HasFriend performs the same
    /// check.
    /// </summary>
    public bool IsFriend(string strPlayerID)
    {
        return !string.IsNullOrEmpty(strPlayerID) && this.m_vFriends.ContainsKey(strPlayerID);
    }

    public virtual void RetrieveFriends()
    {
    }

    public virtual void RetrieveAppFriends(string strLeadernboardID)
    {
    }

    public bool HasFriend(string strPlayerID)
    {
        return !string.IsNullOrEmpty(strPlayerID) && this.m_vFriends.ContainsKey(strPlayerID);
    }

    /// <summary>
    /// Returns the stored object itself, or null when the ID is empty or unknown.
    /// </summary>
    public IDGameCenterUserData GetFriend(string strFriendID)
    {
        if (!string.IsNullOrEmpty(strFriendID) && this.m_vFriends.ContainsKey(strFriendID))
        {
            return this.m_vFriends[strFriendID];
        }
        return null;
    }

    public Dictionary<string, IDGameCenterUserData> GetAppFriends()
    {
        return new Dictionary<string, IDGameCenterUserData>(this.m_vAppFriends);
    }

    /// <summary>
    /// Unlike GetFriend, this builds a new IDGameCenterUserData from the stored entry instead of
    /// returning the stored object.
    /// </summary>
    public IDGameCenterUserData GetAppFriend(string strId)
    {
        if (!string.IsNullOrEmpty(strId) && this.m_vAppFriends.ContainsKey(strId))
        {
            return new IDGameCenterUserData(this.m_vAppFriends[strId]);
        }
        return null;
    }

    public bool HasAppFriend(string strPlayerID)
    {
        return !string.IsNullOrEmpty(strPlayerID) && this.m_vAppFriends.ContainsKey(strPlayerID);
    }

    public virtual void RetrieveAliases(string[] tPlayersID, Action<List<IDGameCenterUserData>> EventRetrieveUsersAliasesSuccess, Action<string> EventRetrieveUsersAliasesFailed)
    {
    }

    /// <summary>
    /// First strips the same callbacks from the users-info queue through
    /// RemoveRetrieveUsersDataDelegates, then from the aliases queue. The loop runs backwards so
    /// RemoveAt does not shift entries not yet visited. Index 0 is never removed. For example, with
    /// three entries that all become removable, entries 2 and 1 go and entry 0 stays.
    /// </summary>
    public static void RemoveRetrieveUsersAliasesDataDelegates(Action<List<IDGameCenterUserData>> EventRetrieveUsersAliasesSuccess, Action<string> EventRetrieveUsersAliaseseFailed)
    {
        IDGameCenterWrapper.RemoveRetrieveUsersDataDelegates(EventRetrieveUsersAliasesSuccess, EventRetrieveUsersAliaseseFailed);
        for (int i = IDGameCenterWrapper.m_vFIFOUsersAliases.Count - 1; i >= 0; i--)
        {
            IDGameCenterWrapper.m_vFIFOUsersAliases[i].RemoveDelegates(EventRetrieveUsersAliasesSuccess, EventRetrieveUsersAliaseseFailed);
            if (i > 0 && IDGameCenterWrapper.m_vFIFOUsersAliases[i].CanBeRemoved)
            {
                IDGameCenterWrapper.m_vFIFOUsersAliases.RemoveAt(i);
            }
        }
    }

    protected void FireEventRetrieveAppFriendsSuccess(string strLeaderboardID, Dictionary<string, IDGameCenterUserData> vFriends)
    {
        Action<string, Dictionary<string, IDGameCenterUserData>> retrieveAppFriendsSuccess = IDGameCenterWrapper.EventRetrieveAppFriendsSuccess;
        if (retrieveAppFriendsSuccess != null)
        {
            retrieveAppFriendsSuccess(strLeaderboardID, vFriends);
        }
    }

    protected void FireEventRetrieveAppFriendsFailed(string strLeaderboardID, string strError)
    {
        Action<string, string> retrieveAppFriendsFailed = IDGameCenterWrapper.EventRetrieveAppFriendsFailed;
        if (retrieveAppFriendsFailed != null)
        {
            retrieveAppFriendsFailed(strLeaderboardID, strError);
        }
    }

    protected void FireEventRetrieveFriendsSuccess(Dictionary<string, IDGameCenterUserData> vFriends)
    {
        Action<Dictionary<string, IDGameCenterUserData>> retrieveFriendsSuccess = IDGameCenterWrapper.EventRetrieveFriendsSuccess;
        if (retrieveFriendsSuccess != null)
        {
            retrieveFriendsSuccess(vFriends);
        }
    }

    protected void FireEventRetrieveFriendsFailed(string strError)
    {
        Action<string> retrieveFriendsFailed = IDGameCenterWrapper.EventRetrieveFriendsFailed;
        if (retrieveFriendsFailed != null)
        {
            retrieveFriendsFailed(strError);
        }
    }

    /// <summary>
    /// The cache is replaced only when the current list is non-empty, so an empty retrieval keeps
    /// the last good snapshot.
    /// </summary>
    public void CacheAppFriends()
    {
        if (this.m_vAppFriends.Count > 0)
        {
            this.m_vCachedAppFriends = new Dictionary<string, IDGameCenterUserData>(this.m_vAppFriends);
        }
    }

    /// <summary>
    /// Reads JSON from the "CashedGCAppFriends" key. A decode exception is logged and leaves the
    /// current cache in place.
    /// </summary>
    public void LoadCachedAppFriends()
    {
        try
        {
            string strJson = PlayerPrefsWrapper.GetString("CashedGCAppFriends", string.Empty);
            if (!string.IsNullOrEmpty(strJson))
            {
                this.m_vCachedAppFriends = Json.decode<Dictionary<string, IDGameCenterUserData>>(strJson, null);
            }
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    /// <summary>
    /// Nothing is written while the cache is empty, so an earlier saved list is not overwritten.
    /// Encoding errors are logged, not thrown.
    /// </summary>
    public void SaveCachedAppFriends()
    {
        if (this.m_vCachedAppFriends.Count > 0)
        {
            try
            {
                PlayerPrefsWrapper.SetString("CashedGCAppFriends", Json.encode(this.m_vCachedAppFriends));
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }
    }

    public virtual void RetrieveUsersData(string[] strPlayerIdArray, Action<List<IDGameCenterUserData>> EventRetrieveUsersInfoSuccess, Action<string> EventRetrieveUsersInfoFailed)
    {
    }

    /// <summary>
    /// Walks the info queue from the end so removals do not skip entries. Index 0 keeps its slot
    /// even after its delegates are removed.
    /// </summary>
    public static void RemoveRetrieveUsersDataDelegates(Action<List<IDGameCenterUserData>> EventRetrieveUsersInfoSuccess, Action<string> EventRetrieveUsersInfoFailed)
    {
        for (int i = IDGameCenterWrapper.m_vFIFOUsersInfo.Count - 1; i >= 0; i--)
        {
            IDGameCenterWrapper.m_vFIFOUsersInfo[i].RemoveDelegates(EventRetrieveUsersInfoSuccess, EventRetrieveUsersInfoFailed);
            if (i > 0 && IDGameCenterWrapper.m_vFIFOUsersInfo[i].CanBeRemoved)
            {
                IDGameCenterWrapper.m_vFIFOUsersInfo.RemoveAt(i);
            }
        }
    }

    public virtual void RetrieveUserAvatar(string strUserID, bool bLoadLargeAvatar)
    {
    }

    public virtual void ReleaseAvatars()
    {
    }

    protected void FireEventLoadUserAvatarSuccess(string strUserID, Texture2D coAvatar)
    {
        Action<string, Texture2D> retrieveUserAvatarSuccess = IDGameCenterWrapper.EventRetrieveUserAvatarSuccess;
        if (retrieveUserAvatarSuccess != null)
        {
            retrieveUserAvatarSuccess(strUserID, coAvatar);
        }
    }

    protected void FireEventLoadUserAvatarFailed(string strUserID, string strError)
    {
        Action<string, string> retrieveUserAvatarFailed = IDGameCenterWrapper.EventRetrieveUserAvatarFailed;
        if (retrieveUserAvatarFailed != null)
        {
            retrieveUserAvatarFailed(strUserID, strError);
        }
    }

    public virtual void ReportScore(long lScore, string strLeaderboardName, bool bReportOnFacebook)
    {
    }

    public virtual void SubmitCachedScores()
    {
    }

    /// <summary>
    /// Wraps the single ID in a one-element array and forwards it to RetrieveUsersScores, so
    /// overriding that method covers both calls.
    /// </summary>
    public virtual void RetrieveUserScore(string strUserID, string strLeaderboardID, Action<string, List<IDGameCenterUserData>> EventRetrieveScoresSuccess, Action<string, string> EventRetrieveScoresFailed)
    {
        this.RetrieveUsersScores(new string[] { strUserID }, strLeaderboardID, EventRetrieveScoresSuccess, EventRetrieveScoresFailed);
    }

    public virtual void RetrieveUsersScores(string[] strUsersIdArray, string strLeaderboardID, Action<string, List<IDGameCenterUserData>> EventRetrieveScoresSuccess, Action<string, string> EventRetrieveScoresFailed)
    {
    }

    /// <summary>
    /// Same backward scan as the other removal methods: delegates are detached from every entry,
    /// and all entries except index 0 are dropped once CanBeRemoved.
    /// </summary>
    public static void RemoveRetrieveUsersScoresDelegates(Action<string, List<IDGameCenterUserData>> EventRetrieveScoresSuccess, Action<string, string> EventRetrieveScoresFailed)
    {
        for (int i = IDGameCenterWrapper.m_vFIFOUsersScores.Count - 1; i >= 0; i--)
        {
            IDGameCenterWrapper.m_vFIFOUsersScores[i].RemoveDelegates(EventRetrieveScoresSuccess, EventRetrieveScoresFailed);
            if (i > 0 && IDGameCenterWrapper.m_vFIFOUsersScores[i].CanBeRemoved)
            {
                IDGameCenterWrapper.m_vFIFOUsersScores.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Writes the count first, then one ID and value pair per index from 0 to count-1, using the
    /// keys LoadCachedScores expects. An empty cache writes nothing, which leaves the previously
    /// saved count in place.
    /// </summary>
    protected void SaveCashedScores()
    {
        int count = this.m_vCashedLeaderboards.Count;
        if (count > 0)
        {
            PlayerPrefsWrapper.SetIntSecure("NumCashedLeaderboard", count);
            int nIndex = 0;
            using (Dictionary<string, long>.Enumerator kLoop = this.m_vCashedLeaderboards.GetEnumerator())
            {
                KeyValuePair<string, long> kPair;
                while (kLoop.MoveNext())
                {
                    kPair = kLoop.Current;
                    PlayerPrefsWrapper.SetStringSecure("Leaderboard_id" + nIndex, kPair.Key);
                    PlayerPrefsWrapper.SetIntSecure("Leaderboard_val" + nIndex, (int)kPair.Value);
                    nIndex++;
                }
                return;
            }
        }
    }

    /// <summary>
    /// Merges each saved pair through CacheScore and skips empty IDs. For example, a count of 2
    /// with IDs "a" and "b" adds both. Resetting the stored count to 0 afterwards means the same
    /// entries are not read again unless SaveCashedScores rewrites them.
    /// </summary>
    protected void LoadCachedScores()
    {
        int nNumCashed = PlayerPrefsWrapper.GetIntSecure("NumCashedLeaderboard", 0);
        string strLeaderboardID = string.Empty;
        for (int i = 0; i < nNumCashed; i++)
        {
            strLeaderboardID = PlayerPrefsWrapper.GetStringSecure("Leaderboard_id" + i, string.Empty);
            if (strLeaderboardID != string.Empty)
            {
                this.CacheScore(PlayerPrefsWrapper.GetIntSecure("Leaderboard_val" + i, 0), strLeaderboardID);
            }
        }
        PlayerPrefsWrapper.SetIntSecure("NumCashedLeaderboard", 0);
    }

    /// <summary>
    /// Keeps the highest score per leaderboard. With 50 stored, reporting 30 leaves 50, while
    /// reporting 80 replaces it.
    /// </summary>
    protected void CacheScore(long lScore, string strLeaderboardName)
    {
        if (!this.m_vCashedLeaderboards.ContainsKey(strLeaderboardName))
        {
            this.m_vCashedLeaderboards.Add(strLeaderboardName, lScore);
        }
        else if (this.m_vCashedLeaderboards[strLeaderboardName] < lScore)
        {
            this.m_vCashedLeaderboards[strLeaderboardName] = lScore;
        }
    }

    protected void FireEventReportScoreSuccess(string strCategory)
    {
        Action<string> reportScoreSuccess = IDGameCenterWrapper.EventReportScoreSuccess;
        if (reportScoreSuccess != null)
        {
            reportScoreSuccess(strCategory);
        }
    }

    protected void FireEventReportScoreFailed(string strError)
    {
        Action<string> reportScoreFailed = IDGameCenterWrapper.EventReportScoreFailed;
        if (reportScoreFailed != null)
        {
            reportScoreFailed(strError);
        }
    }

    /// <summary>
    /// An achievement counts as complete only when its recorded percentage reaches 100. Unknown IDs
    /// return false.
    /// </summary>
    public virtual bool IsAchievementCompleted(string strAchievementID)
    {
        return this.m_vCompletedAchievements.ContainsKey(strAchievementID) && this.m_vCompletedAchievements[strAchievementID] >= 100f;
    }

    /// <summary>
    /// Shorthand that reports the achievement at 100 percent through the two-argument overload.
    /// </summary>
    public virtual void ReportAchievement(string strAchievementID)
    {
        this.ReportAchievement(strAchievementID, 100f);
    }

    public virtual void ReportAchievement(string strAchievementID, float fPercent)
    {
    }

    protected virtual void ReportCachedAchievements()
    {
    }

    public virtual void ResetAchievements()
    {
    }

    /// <summary>
    /// Each dictionary is encoded to JSON and stored under its own secure key. A write is skipped
    /// when encoding yields null or empty.
    /// </summary>
    protected void SaveCashedAchievements()
    {
        string strJson = Json.encode(this.m_vCashedAchievements);
        if (!string.IsNullOrEmpty(strJson))
        {
            PlayerPrefsWrapper.SetStringSecure("CachedAchievements", strJson);
        }
        strJson = Json.encode(this.m_vCompletedAchievements);
        if (!string.IsNullOrEmpty(strJson))
        {
            PlayerPrefsWrapper.SetStringSecure("CompletedAchievements", strJson);
        }
    }

    /// <summary>
    /// A stored dictionary replaces the in-memory one only when decoding gives a non-null result.
    /// Otherwise the current dictionary is kept.
    /// </summary>
    protected void LoadCachedAchievements()
    {
        string strJson = PlayerPrefsWrapper.GetStringSecure("CachedAchievements", string.Empty);
        if (!string.IsNullOrEmpty(strJson))
        {
            Dictionary<string, float> vCachedAchievements = Json.decode<Dictionary<string, float>>(strJson, null);
            if (vCachedAchievements != null)
            {
                this.m_vCashedAchievements = vCachedAchievements;
            }
        }
        strJson = PlayerPrefsWrapper.GetStringSecure("CompletedAchievements", string.Empty);
        if (!string.IsNullOrEmpty(strJson))
        {
            Dictionary<string, float> vCompletedAchievements = Json.decode<Dictionary<string, float>>(strJson, null);
            if (vCompletedAchievements != null)
            {
                this.m_vCompletedAchievements = vCompletedAchievements;
            }
        }
    }

    /// <summary>
    /// Unlike CacheScore, the latest value always wins: caching 80 and then 40 leaves 40.
    /// </summary>
    protected virtual void CacheAchievement(string strAchievementName, float fPercent)
    {
        if (this.m_vCashedAchievements.ContainsKey(strAchievementName))
        {
            this.m_vCashedAchievements[strAchievementName] = fPercent;
        }
        else
        {
            this.m_vCashedAchievements.Add(strAchievementName, fPercent);
        }
    }

    protected void FireEventAchievementInitialized(string strAchievementID, float fPercent)
    {
        Action<string, float> achievementInitialized = IDGameCenterWrapper.EventAchievementInitialized;
        if (achievementInitialized != null)
        {
            achievementInitialized(strAchievementID, fPercent);
        }
    }

    public bool SystemAllowChallenges
    {
        get
        {
            return this.m_bSystemAllowChallenges;
        }
    }

    /// <summary>
    /// Static check that only asks SystemManager whether the OS is at least version 6.
    /// </summary>
    public static bool CanSendChallengeOsVersion()
    {
        return SystemManager.IsMinOSVersion(6f);
    }

    public virtual void IssueScoreChallenge(int nScore, int nContext, string strLeaderboardId, string[] tPlayerIds, string strMessage)
    {
    }

    public virtual void ShowPanelLeaderboard()
    {
    }

    public virtual void ShowPanelLeaderboard(string strLeaderboardID)
    {
    }

    public virtual void ShowPanelAchievements()
    {
    }

    public virtual void ShowPanel()
    {
    }

    /// <summary>
    /// Connectivity is checked before login, and the first failing check decides the result. An
    /// alert appears only when bShowAlert is true.
    /// </summary>
    public bool CheckCanSubmitData(bool bShowAlert)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            if (bShowAlert)
            {
                IDEtceteraWrapper.ShowAlertWithTitleMessageAndButtons("Error!", "No internet connection!", new string[] { "OK" });
            }
            return false;
        }
        if (!this.IsLoggedIn)
        {
            if (bShowAlert)
            {
                IDEtceteraWrapper.ShowAlertWithTitleMessageAndButtons("Error!", "Please login to Game Center!", new string[] { "OK" });
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Debug helper that writes the friend count, then each friend's ID and alias, to the log.
    /// </summary>
    public void PrintFriends()
    {
        MonoBehaviour.print("Print GC Friends -> Count = " + this.m_vFriends.Count);
        using (Dictionary<string, IDGameCenterUserData>.Enumerator kLoop = this.m_vFriends.GetEnumerator())
        {
            KeyValuePair<string, IDGameCenterUserData> kPair;
            while (kLoop.MoveNext())
            {
                kPair = kLoop.Current;
                MonoBehaviour.print("GC Friend -> id: " + kPair.Value._Id + " Alias: " + kPair.Value._Alias);
            }
        }
    }

    public void PrintAppFriends()
    {
        MonoBehaviour.print("Print App GC Friends -> Count = " + this.m_vAppFriends.Count);
        using (Dictionary<string, IDGameCenterUserData>.Enumerator kLoop = this.m_vAppFriends.GetEnumerator())
        {
            KeyValuePair<string, IDGameCenterUserData> kPair;
            while (kLoop.MoveNext())
            {
                kPair = kLoop.Current;
                MonoBehaviour.print("App GC Friend -> id: " + kPair.Value._Id + " Alias: " + kPair.Value._Alias);
            }
        }
    }

    public virtual void PrintAchievements()
    {
    }

    /// <summary>
    /// Because of the Conditional attribute, calls to these Log overloads, including evaluation of
    /// their arguments, are dropped unless DEBUG_GC is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_GC")]
    public static void Log(string strLog)
    {
        Debug.Log(strLog);
    }

    [System.Diagnostics.Conditional("DEBUG_GC")]
    public static void Log(List<IDGameCenterUserData> vList)
    {
        for (int i = 0; i < vList.Count; i++)
        {
            Debug.Log("[" + i + "] -> id = " + vList[i]._Id + " -> alias = " + vList[i]._Alias);
        }
    }

    [System.Diagnostics.Conditional("DEBUG_GC")]
    public static void Log(Dictionary<string, IDGameCenterUserData> vList)
    {
        using (Dictionary<string, IDGameCenterUserData>.Enumerator kLoop = vList.GetEnumerator())
        {
            KeyValuePair<string, IDGameCenterUserData> kPair;
            while (kLoop.MoveNext())
            {
                kPair = kLoop.Current;
                Debug.Log("key = " + kPair.Key + " -> id = " + kPair.Value._Id + " -> alias = " + kPair.Value._Alias);
            }
        }
    }

    protected bool m_bSystemAllowChallenges;

    protected bool m_bIsLogging;

    protected Action m_LoginCallback;

    protected Action<string> m_LoginCallback_string;

    protected string m_strLoginCallback_val = string.Empty;

    /// <summary>
    /// Keyed by player ID, which IsFriend, HasFriend and GetFriend use for lookup.
    /// </summary>
    protected Dictionary<string, IDGameCenterUserData> m_vFriends = new Dictionary<string, IDGameCenterUserData>();

    protected Dictionary<string, IDGameCenterUserData> m_vAppFriends = new Dictionary<string, IDGameCenterUserData>();

    /// <summary>
    /// Snapshot of m_vAppFriends that is persisted as JSON under "CashedGCAppFriends".
    /// </summary>
    protected Dictionary<string, IDGameCenterUserData> m_vCachedAppFriends = new Dictionary<string, IDGameCenterUserData>();

    /// <summary>
    /// The request queues are static and shared across instances. They are emptied by OnDestroy and
    /// trimmed by the Remove…Delegates methods.
    /// </summary>
    protected static List<RetrieveAvatarData> m_vFIFOUsersAvatar = new List<RetrieveAvatarData>();

    protected static List<RetrieveUsersScoresData> m_vFIFOUsersScores = new List<RetrieveUsersScoresData>();

    protected static List<RetrieveUsersInfoData> m_vFIFOUsersInfo = new List<RetrieveUsersInfoData>();

    protected static List<RetrieveUsersAliasesData> m_vFIFOUsersAliases = new List<RetrieveUsersAliasesData>();

    /// <summary>
    /// Best score per leaderboard name, as kept by CacheScore and persisted by SaveCashedScores.
    /// </summary>
    protected Dictionary<string, long> m_vCashedLeaderboards = new Dictionary<string, long>();

    /// <summary>
    /// Static, so IsRetrievingAppFriends reflects one shared retrieval state for every instance.
    /// </summary>
    protected static RetrieveAppFriendsData m_RetrievingAppFriendsState = new RetrieveAppFriendsData();

    /// <summary>
    /// Achievement percentages that IsAchievementCompleted checks against 100. Saved under
    /// "CompletedAchievements".
    /// </summary>
    protected Dictionary<string, float> m_vCompletedAchievements = new Dictionary<string, float>();

    /// <summary>
    /// Percentages recorded by CacheAchievement and saved under "CachedAchievements".
    /// </summary>
    protected Dictionary<string, float> m_vCashedAchievements = new Dictionary<string, float>();
}
