/*
 * Implements the Game Center wrapper on top of the static IDGameCenterBinding. Public methods
 * forward requests to the binding, and handlers for its static events turn the replies into the
 * wrapper's Fire... events or into per-request callbacks. The singleton instance subscribes to
 * these events in Awake and unsubscribes in OnDestroy. User-data, score and avatar requests wait
 * in FIFO lists where only the head is sent, and each reply is paired with the head by order,
 * which is then dequeued before the next is sent. App-friend lookup chains a friends fetch into a
 * score fetch, and panel requests made while logged out store themselves as login callbacks that
 * EvLogInSuccess runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class IDGameCenterWrapperEditor : IDGameCenterWrapper
{
    public IDGameCenterWrapperEditor()
    {

    }
    #region MonoBehaviour
    protected override void Awake()
    {
        base.Awake();

        // Only the instance equal to the singleton subscribes, so each binding event reaches one
        // set of handlers even if extra copies of this component exist.
        if (this == IDGameCenterWrapper.singleton)
        {
            IDGameCenterBinding.EventLogInSuccess += EvLogInSuccess;
            IDGameCenterBinding.EventLogInFailed += EvPlayerLogInFailed;
            IDGameCenterBinding.EventLogOutSuccess += EvLogOutCompleted;

            IDGameCenterBinding.EventReportScoreSuccess += EvReportScoreSuccess;
            IDGameCenterBinding.EventReportScoreFailed += EvReportScoreFailed;
            IDGameCenterBinding.EventRetrieveUsersScoresSuccess += EvRetrieveUsersScoresSuccess;
            IDGameCenterBinding.EventRetrieveUsersScoresFailed += EvRetrieveUsersScoresFailed;

            IDGameCenterBinding.EventReportAchievementSuccess += EvReportAchievementSuccess;
            IDGameCenterBinding.EventReportAchievementFailed += EvReportAchievementFailed;
            IDGameCenterBinding.EventRetrieveUserDataSuccess += EvRetrieveUsersDataSuccess;
            IDGameCenterBinding.EventRetrieveUserDataFailed += EvRetrieveUsersDataFailed;

            IDGameCenterBinding.EventRetrieveFriendsSuccess += EvRetrieveFriendsSuccess;
            IDGameCenterBinding.EventRetrieveFriendsFailed += EvRetrieveFriendsFailed;
            IDGameCenterBinding.EventRetrieveUserAvatarSuccess += EvRetrieveUserAvatarSuccess;
            IDGameCenterBinding.EventRetrieveUserAvatarFailed += EvRetrieveUserAvatarFailed;
        }
    }
    //----------------------------------
    protected override void OnDestroy()
    {
        // Unsubscribes under the same singleton test as Awake, so the static binding events stop
        // referring to this object once it is destroyed.
        if (this == IDGameCenterWrapper.singleton)
        {
            IDGameCenterBinding.EventLogInSuccess -= EvLogInSuccess;
            IDGameCenterBinding.EventLogInFailed -= EvPlayerLogInFailed;
            IDGameCenterBinding.EventLogOutSuccess -= EvLogOutCompleted;

            IDGameCenterBinding.EventReportScoreSuccess -= EvReportScoreSuccess;
            IDGameCenterBinding.EventReportScoreFailed -= EvReportScoreFailed;
            IDGameCenterBinding.EventRetrieveUsersScoresSuccess -= EvRetrieveUsersScoresSuccess;
            IDGameCenterBinding.EventRetrieveUsersScoresFailed -= EvRetrieveUsersScoresFailed;

            IDGameCenterBinding.EventReportAchievementSuccess -= EvReportAchievementSuccess;
            IDGameCenterBinding.EventReportAchievementFailed -= EvReportAchievementFailed;
            IDGameCenterBinding.EventRetrieveUserDataSuccess -= EvRetrieveUsersDataSuccess;
            IDGameCenterBinding.EventRetrieveUserDataFailed -= EvRetrieveUsersDataFailed;

            IDGameCenterBinding.EventRetrieveFriendsSuccess -= EvRetrieveFriendsSuccess;
            IDGameCenterBinding.EventRetrieveFriendsFailed -= EvRetrieveFriendsFailed;
            IDGameCenterBinding.EventRetrieveUserAvatarSuccess -= EvRetrieveUserAvatarSuccess;
            IDGameCenterBinding.EventRetrieveUserAvatarFailed -= EvRetrieveUserAvatarFailed;
        }

        // Runs after the unsubscribing, so no binding event reaches this object during the base
        // teardown.
        base.OnDestroy();
    }
    #endregion

    #region Logging
    /// <summary>
    /// Mówi czy jestesmy zalogowane do serwisu GameCenter.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is logged in; otherwise, <c>false</c>.
    /// </value>
    public override bool IsLoggedIn
    {
        get
        {
            // Read from the binding on every access, so it gives the current authentication state
            // rather than a stored flag.
            return IDGameCenterBinding.IsPlayerAuthenticated;
        }
    }

    /// <summary>
    /// Loguje gracza do Game Center.
    /// </summary>		
    public override void LogIn()
    {
        // IsLogging stays true until EvLogInSuccess or EvPlayerLogInFailed clears it, so repeated
        // calls while a login is pending send only one request to the binding.
        if (!IsLogging)
        {
            FireEventStartLoggingIn();
            IsLogging = true;

            IDGameCenterBinding.LogIn();
        }
    }

    /// <summary>
    /// Wylogowuje gracza z Game Center.
    /// </summary>
    public override void LogOut()
    {
        // When not logged in nothing is sent and no completion event fires; otherwise completion
        // arrives through EvLogOutCompleted.
        if (IsLoggedIn)
        {
            IDGameCenterBinding.LogOut();
        }
    }
    //-------------------------------THE END-----------------------------------//

    /// <summary>
    /// Logowanie do systemu powiodlo sie
    /// </summary>
    protected void EvLogInSuccess()
    {
        IsLogging = false;
        WasCancelPressed = false;

        m_bIsLogging = false;

        // A callback stored by a panel method while logged out runs here and re-enters that
        // method; clearing it afterwards makes it run only once per stored request.
        if (m_LoginCallback != null)
        {
            m_LoginCallback();
        }

        m_LoginCallback = null;

        if (m_LoginCallback_string != null)
        {
            // The string callback gets the value stored with it, e.g. ShowPanelLeaderboard("lb1")
            // called while logged out runs again here as ShowPanelLeaderboard("lb1"); the value
            // and the callback are then reset.
            m_LoginCallback_string(m_strLoginCallback_val);
        }

        m_strLoginCallback_val = string.Empty;

        m_LoginCallback_string = null;
		
		// A stored LoggedToGC value of 0, which is also the default when the key is absent, runs
		// the first-login handler before the success event fires.
		if(PlayerPrefsWrapper.GetIntSecure("LoggedToGC", 0)==0)
		{
			EvLoggedToGCForTheFirstTime();
		}
		
        FireEventLogInSuccess();
    }
    //-------------------------------THE END-----------------------------------//

    /// <summary>
    /// Logowanie do systemu nie powiodlo sie
    /// </summary>
    protected void EvPlayerLogInFailed(string strError)
    {
        IsLogging = false;

        // Substring test on the binding's error text: any message containing "cancelled" or
        // "disabled" marks a user cancel, and other errors leave WasCancelPressed as it was, since
        // this class resets it only on a successful login. strError must not be null.
        if (strError.Contains("cancelled") || strError.Contains("disabled"))
        {
            WasCancelPressed = true;
        }

        // Both callbacks are cleared, so a later log-in does not run a request that has failed.
        m_LoginCallback = null;
        m_LoginCallback_string = null;
        m_strLoginCallback_val = string.Empty;

        m_bIsLogging = false;

        FireEventLogInFailed(strError);
    }
    //-------------------------------THE END-----------------------------------//

    protected void EvLogOutCompleted()
    {
        FireEventLogOutCompleted();
    }
    #endregion

    #region Player
    public override string PlayerIdentifier
    {
        get
        {
            return IDGameCenterBinding.PlayerIdentifier;
        }
    }
    //----------------------------------
    public override string PlayerAlias
    {
        get
        {
            return IDGameCenterBinding.PlayerAlias;
        }
    }
    #endregion

    #region App Friends
    /// <summary>
    /// Pobiera znajomych witryn gracza
    /// </summary>
    public override void RetrieveFriends()
    {
        if (IsLoggedIn)
        {
            IDGameCenterBinding.RetrieveFriends();
        }
        else
        {
            // Not being logged in goes through the same failure handler the binding would call, so
            // an app-friends lookup in progress is failed and reset as well.
            EvRetrieveFriendsFailed("EventRetrieveFriendsFailed -> Not Logged In!");
        }
    }
    //-------------------------------THE END-----------------------------------//

    /// <summary>
    /// Pobiera znajomych aplikacji z wynikami, testuje czy mają zainstalowany program
    /// </summary>
    public override void RetrieveAppFriends(string strLeadernboardID)
    {
        // Only one app-friends lookup runs at a time: a call made while one is running is ignored,
        // even for another leaderboard.
        if (!m_RetrievingAppFriendsState.IsRetrievingAppFriends)
        {
            // Start must come before RetrieveFriends, because the friends handlers read this state
            // to decide whether to go on to the score lookup, and the not-logged-in path calls the
            // failure handler synchronously.
            m_RetrievingAppFriendsState.Start(strLeadernboardID);

            RetrieveFriends();
        }
    }
    //----------------------------------
    private void EvRetrieveAppFriendsSuccess(string strLeaderboardID, List<IDGameCenterUserData> vFriends)
    {
        // Rebuilds the app-friend map from the score reply and keeps the first entry for each _Id;
        // e.g. entries with ids A, B, A give a map of A and B, with A taken from the first entry.
        m_vAppFriends.Clear();
        for (int i = 0; i < vFriends.Count; i++)
        {
            if (!m_vAppFriends.ContainsKey(vFriends[i]._Id))
            {
                m_vAppFriends.Add(vFriends[i]._Id, vFriends[i]);
            }
        }

        // The state is reset before the event fires, so a listener can start a new lookup from
        // inside its handler.
        m_RetrievingAppFriendsState.Success();
        FireEventRetrieveAppFriendsSuccess(strLeaderboardID, m_vAppFriends);
    }
    //----------------------------------
    private void EvRetrieveAppFriendsFailed(string strLeaderboard, string strError)
    {
        m_RetrievingAppFriendsState.Failed();
        FireEventRetrieveAppFriendsFailed(strLeaderboard, strError);
    }
    //-------------------------------THE END-----------------------------------//

    /// <summary>
    /// Event działający po udanym pobraniu znajomych witryn
    /// </summary>
    private void EvRetrieveFriendsSuccess(Dictionary<string, IDGameCenterUserData> vFriends)
    {
        // Copies the binding's dictionary into a new one, so adding the local player below leaves
        // the dictionary the binding passed in unchanged.
        m_vFriends = new Dictionary<string, IDGameCenterUserData>(vFriends);

        // The local player is added when absent, so the app-friends score request below includes
        // the player's own ID.
        if (!m_vFriends.ContainsKey(PlayerIdentifier))
        {
            m_vFriends.Add(PlayerIdentifier, new IDGameCenterUserData(true, PlayerIdentifier, PlayerAlias, string.Empty));
        }

        FireEventRetrieveFriendsSuccess(m_vFriends);

        if (m_RetrievingAppFriendsState.IsRetrievingAppFriends)//Prosimy o dane graczy którzy są znajomymi aby się przekonać czy oni także mają zainstalowany ten program.
        {
            List<string> tFriendsID = new List<string>(m_vFriends.Keys);

            // Scores are requested for every friend id on the lookup's leaderboard, and the
            // results go to the app-friend handlers, so the score reply decides who ends up in
            // m_vAppFriends.
            RetrieveUsersScores(tFriendsID.ToArray(), m_RetrievingAppFriendsState.LeaderboardID, EvRetrieveAppFriendsSuccess, EvRetrieveAppFriendsFailed);
        }
    }
    //-------------------------------THE END-----------------------------------//

    /// <summary>
    /// Gdy sie nie udalo pobrac znajomych witryny
    /// </summary>
    private void EvRetrieveFriendsFailed(string strError)
    {
        FireEventRetrieveFriendsFailed(strError);

        // The failure event fires before the state is reset, unlike the success path, so a
        // RetrieveAppFriends call made from that listener is ignored.
        if (m_RetrievingAppFriendsState.IsRetrievingAppFriends)
        {
            FireEventRetrieveAppFriendsFailed(m_RetrievingAppFriendsState.LeaderboardID, strError);

            m_RetrievingAppFriendsState.Failed();
        }
    }
    #endregion

    #region Users Data
    public override void RetrieveUsersData(string[] strPlayerIdArray, Action<List<IDGameCenterUserData>> EventRetrieveUsersInfoSuccess, Action<string> EventRetrieveUsersInfoFailed)
    {
        if (IsLoggedIn)
        {
            // A request is queued even when another one is in flight; the binding is called only
            // when this request is the sole entry, otherwise the reply handler of the request
            // ahead sends it.
            m_vFIFOUsersInfo.Add(new RetrieveUsersInfoData(strPlayerIdArray, EventRetrieveUsersInfoSuccess, EventRetrieveUsersInfoFailed));

            if (m_vFIFOUsersInfo.Count == 1)//If the queue was empty, start retrieving the process
            {
                IDGameCenterBinding.RetrieveUsersData(strPlayerIdArray, false, false);
            }
        }
        else
        {
            // When not logged in, the request is never queued and the caller's failure callback
            // gets "Not LoggedIn!" synchronously.
            EvRetrieveUsersDataFailed("Not LoggedIn!", EventRetrieveUsersInfoFailed);
        }
    }
    //----------------------------------
    private void EvRetrieveUsersDataSuccess(List<IDGameCenterUserData> vUsersData)
    {
        // The binding reply names no request, so it is paired with the queue head, and the head is
        // removed only after its callback returns.
        if (m_vFIFOUsersInfo.Count > 0)
        {
            m_vFIFOUsersInfo[0].Success(vUsersData);
            m_vFIFOUsersInfo.RemoveAt(0);

            if (m_vFIFOUsersInfo.Count > 0)
            {
                // Login and connection are checked again before the next request is sent; if
                // either is lost, each remaining request fails at once and the queue is emptied.
                // E.g. with three queued requests and the connection lost after the first reply,
                // the other two get "No Internet Connection".
                if (IsLoggedIn && SystemManager.IsInternetConnection)
                {
                    IDGameCenterBinding.RetrieveUsersData(m_vFIFOUsersInfo[0].UsersIdArray, false, false);
                }
                else
                {
                    for (int i = 0; i < m_vFIFOUsersInfo.Count; i++)
                    {
                        // Login is tested first, so when both login and connection are missing the
                        // message is "Not Logged in!".
                        m_vFIFOUsersInfo[i].Failed(!IsLoggedIn ? "Not Logged in!" : "No Internet Connection");
                    }

                    m_vFIFOUsersInfo.Clear();
                }
            }
        }
        else
        {
            // A reply with nothing queued only logs an error, and no callback runs.
            Debug.LogError(GetType().ToString() + " -> m_vFIFOUsersInfo.Count = " + m_vFIFOUsersInfo.Count.ToString());
        }
    }
    //----------------------------------
    private void EvRetrieveUsersDataFailed(string strError)
    {
        // Works like the success handler, except that the head's failure callback receives the
        // binding's error.
        if (m_vFIFOUsersInfo.Count > 0)
        {
            m_vFIFOUsersInfo[0].Failed(strError);
            m_vFIFOUsersInfo.RemoveAt(0);

            if (m_vFIFOUsersInfo.Count > 0)
            {
                if (IsLoggedIn && SystemManager.IsInternetConnection)
                {
                    IDGameCenterBinding.RetrieveUsersData(m_vFIFOUsersInfo[0].UsersIdArray, false, false);
                }
                else
                {
                    for (int i = 0; i < m_vFIFOUsersInfo.Count; i++)
                    {
                        m_vFIFOUsersInfo[i].Failed(!IsLoggedIn ? "Not Logged in!" : "No Internet Connection");
                    }

                    m_vFIFOUsersInfo.Clear();
                }
            }
        }
        else
        {
            Debug.LogError(GetType().ToString() + " -> m_vFIFOUsersInfo.Count = " + m_vFIFOUsersInfo.Count.ToString());
        }
    }
    //----------------------------------
    private void EvRetrieveUsersDataFailed(string strError, Action<string> EventRetrieveUsersInfoFailed)
    {
        // Used for requests that are rejected before they are queued; a null callback means the
        // failure is dropped.
        if (EventRetrieveUsersInfoFailed != null)
        {
            EventRetrieveUsersInfoFailed(strError);
        }
    }
    #endregion

    #region Users Avatar
    public override void RetrieveUserAvatar(string strUserID, bool bLoadLargeAvatar)//Rozpoczecie odbioru Avataru użytkownika -> Nowy Event : EventRetrieveUserAvatarSuccess i EventRetrieveUserAvatarFailed.
    {
        // A friend with a stored avatar path whose file exists is loaded from disk synchronously;
        // unknown ids, empty paths and missing files go straight to the queued binding fetch.
        if (m_vFriends.ContainsKey(strUserID) && !string.IsNullOrEmpty(m_vFriends[strUserID]._AvatarPath) && System.IO.File.Exists(m_vFriends[strUserID]._AvatarPath))
        {
            Texture2D tAvatar = null;
            try
            {
                byte[] tData = System.IO.File.ReadAllBytes(m_vFriends[strUserID]._AvatarPath);
                if (tData != null)
                {
                    // The 128x128 size is only a starting size, because LoadImage resizes the
                    // texture to the dimensions of the decoded image.
                    tAvatar = new Texture2D(128, 128, TextureFormat.ARGB32, false);
                    tAvatar.LoadImage(tData);
                }

                // Textures narrower than 64 pixels, e.g. a 32x32 image on disk, are discarded, and
                // the request falls back to a binding fetch instead of reporting a failure.
                if (tAvatar != null && tAvatar.width < 64)
                {
                    GameObject.Destroy(tAvatar);
                    tAvatar = null;
                }

                if (tAvatar != null)
                {
                    FireEventLoadUserAvatarSuccess(strUserID, tAvatar);
                }
                else
                {
                    m_vFIFOUsersAvatar.Add(new RetrieveAvatarData(strUserID, bLoadLargeAvatar));

                    // Only an empty queue starts a fetch; otherwise the avatar reply handlers send
                    // this request when it reaches the head.
                    if (m_vFIFOUsersAvatar.Count == 1)
                    {
                        IDGameCenterBinding.RetrieveUserAvatar(strUserID);
                    }
                }
            }
            catch (Exception exce)
            {
                // A read or decode exception is logged and handled like a missing file, so the
                // avatar is queued for a new fetch.
                Debug.LogWarning("Nie udalo sie zaladowac zdjecie gracza " + strUserID + "\n" + exce.Message);

                tAvatar = null;

                m_vFIFOUsersAvatar.Add(new RetrieveAvatarData(strUserID, bLoadLargeAvatar));

                if (m_vFIFOUsersAvatar.Count == 1)
                {
                    IDGameCenterBinding.RetrieveUserAvatar(strUserID);
                }
            }
        }
        else
        {
            m_vFIFOUsersAvatar.Add(new RetrieveAvatarData(strUserID, bLoadLargeAvatar));

            if (m_vFIFOUsersAvatar.Count == 1)
            {
                IDGameCenterBinding.RetrieveUserAvatar(strUserID);
            }
        }
    }
    //----------------------------------
    private void EvRetrieveUserAvatarSuccess(string strPath)//Udane pobranie Avataru użytkownika.
    {
        // The reply carries only a file path, so it is paired with the queue head by order.
        if (m_vFIFOUsersAvatar.Count > 0)
        {
            // A missing file raises the failure event for this player; the queue still advances.
            if (System.IO.File.Exists(strPath))
            {
                // The path is saved only on a known friend, so a later RetrieveUserAvatar for that
                // friend loads the file from disk instead of asking the binding.
                if (m_vFriends.ContainsKey(m_vFIFOUsersAvatar[0].PlayerID))
                {
                    m_vFriends[m_vFIFOUsersAvatar[0].PlayerID]._AvatarPath = strPath;
                }

                Texture2D tAvatar = null;
                try
                {
                    byte[] tData = System.IO.File.ReadAllBytes(strPath);
                    if (tData != null)
                    {
                        tAvatar = new Texture2D(128, 128, TextureFormat.ARGB32, false);
                        tAvatar.LoadImage(tData);

                        // The 64-pixel threshold is the same as for the cached path, but here a
                        // small image is reported as a failure with "Texture = null".
                        if (tAvatar != null && tAvatar.width < 64)
                        {
                            GameObject.Destroy(tAvatar);
                            tAvatar = null;
                        }
                    }

                    if (tAvatar != null)
                    {
                        FireEventLoadUserAvatarSuccess(m_vFIFOUsersAvatar[0].PlayerID, tAvatar);
                    }
                    else
                    {
                        FireEventLoadUserAvatarFailed(m_vFIFOUsersAvatar[0].PlayerID, "Texture = null");
                    }
                }
                catch (Exception exce)
                {
                    Debug.LogWarning("Nie udalo sie zaladowac zdjecie gracza " + m_vFIFOUsersAvatar[0].PlayerID + "\n" + exce.Message);

                    FireEventLoadUserAvatarFailed(m_vFIFOUsersAvatar[0].PlayerID, exce.Message);
                }
            }
            else
            {
                Debug.LogWarning("!File.Exists -> " + strPath);

                FireEventLoadUserAvatarFailed(m_vFIFOUsersAvatar[0].PlayerID, "!File.Exists -> " + strPath);
            }

            // The head is removed only after its event has fired, so an avatar requested from
            // inside that event queues behind it instead of starting a second fetch.
            m_vFIFOUsersAvatar.RemoveAt(0);

            if (m_vFIFOUsersAvatar.Count > 0)
            {
                // Unlike the user-data and score queues, the next avatar is requested without
                // checking login or connection again.
                IDGameCenterBinding.RetrieveUserAvatar(m_vFIFOUsersAvatar[0].PlayerID);
            }
        }
        else
        {
            Debug.LogWarning("m_vFIFOUsersAvatar.Count =  0");
        }
    }
    //----------------------------------
    private void EvRetrieveUserAvatarFailed(string strError)//Nie udane pobranie Avataru użytkownika.
    {
        if (m_vFIFOUsersAvatar.Count > 0)
        {
            // The failure is reported for the head's player, and the queue advances the same way
            // as on success.
            FireEventLoadUserAvatarFailed(m_vFIFOUsersAvatar[0].PlayerID, strError);

            m_vFIFOUsersAvatar.RemoveAt(0);

            if (m_vFIFOUsersAvatar.Count > 0)
            {
                IDGameCenterBinding.RetrieveUserAvatar(m_vFIFOUsersAvatar[0].PlayerID);
            }
        }
        else
        {
            Debug.LogWarning("m_vFIFOUsersAvatar.Count =  0");
        }
    }
    #endregion

    #region Score
    /// <summary>
    /// Zapisuje wynik gracza w serwisie GameCenter
    /// </summary>
    /// <param name="lScore">L score.</param>
    public override void ReportScore(long lScore, string strLeaderboardID, bool bReportOnFacebook)
    {
        // The score is cached before the login check, so it is kept even when it cannot be
        // reported now.
        CacheScore(lScore, strLeaderboardID);

        if (IsLoggedIn)
        {
            IDGameCenterBinding.ReportScore(strLeaderboardID, lScore);
        }
        else
        {
            // When logged out, the failure goes through the same handler as a binding failure and
            // fires the report-failed event with "Not LoggedIn!".
            EvReportScoreFailed("Not LoggedIn!");
        }
    }
    //----------------------------------
    public override void RetrieveUsersScores(string[] strUsersIdArray, string strLeaderboardID, Action<string, List<IDGameCenterUserData>> EventRetrieveScoresSuccess, Action<string, string> EventRetrieveScoresFailed)
    {
        if (IsLoggedIn)
        {
            // Same FIFO rule as for user data: only a request added to an empty queue goes to the
            // binding right away, and later ones are sent from the reply handlers.
            m_vFIFOUsersScores.Add(new RetrieveUsersScoresData(strUsersIdArray, strLeaderboardID, EventRetrieveScoresSuccess, EventRetrieveScoresFailed));

            if (m_vFIFOUsersScores.Count == 1)//If the queue was empty, start retrieving the process
            {
                IDGameCenterBinding.RetrieveUsersScores(strUsersIdArray, strLeaderboardID);
            }
        }
        else
        {
            // When not logged in, nothing is queued and only the caller's failure callback runs,
            // with the requested leaderboard ID.
            EvRetrieveUsersScoresFailed(strLeaderboardID, "Not LoggedIn!", EventRetrieveScoresFailed);
        }
    }
    //----------------------------------
    private void EvReportScoreSuccess(string strLeaderboardID)
    {
        FireEventReportScoreSuccess(strLeaderboardID);
    }
    //----------------------------------
    private void EvReportScoreFailed(string strError)
    {
        FireEventReportScoreFailed(strError);
    }
    //-------------------------------THE END-----------------------------------//
    /// <summary>
    /// Skutecznie pobrano informacje o wyniku graczem. Usuwamy graczą z kolejki i przetwarzamy następnego w kolejce.
    /// </summary>
    private void EvRetrieveUsersScoresSuccess(string strLeaderboardID, List<IDGameCenterUserData> vScores)
    {
        if (m_vFIFOUsersScores.Count > 0)
        {
            // The head's callback receives the leaderboard ID from the binding reply, not the one
            // stored in the queued request.
            m_vFIFOUsersScores[0].Success(strLeaderboardID, vScores);
            m_vFIFOUsersScores.RemoveAt(0);

            if (m_vFIFOUsersScores.Count > 0)
            {
                // As with user data, a lost login or connection fails every remaining request and
                // empties the queue, and the login message takes precedence.
                if (IsLoggedIn && SystemManager.IsInternetConnection)
                {
                    IDGameCenterBinding.RetrieveUsersScores(m_vFIFOUsersScores[0].UsersIdArray, m_vFIFOUsersScores[0].LeaderboardID);
                }
                else
                {
                    for (int i = 0; i < m_vFIFOUsersScores.Count; i++)
                    {
                        m_vFIFOUsersScores[i].Failed(!IsLoggedIn ? "Not Logged in!" : "No Internet Connection");
                    }

                    m_vFIFOUsersScores.Clear();
                }
            }
        }
        else
        {
            Debug.LogError(GetType().ToString() + " -> m_vFIFOUsersScores.Count = " + m_vFIFOUsersScores.Count.ToString());
        }
    }
    //-------------------------------THE END-----------------------------------//
    /// <summary>
    /// Obraz do nas że nie udalo się pobrac informacji o wyniku tego gracza
    /// </summary>
    private void EvRetrieveUsersScoresFailed(string strError)
    {
        if (m_vFIFOUsersScores.Count > 0)
        {
            // The head gets the binding's error, and the queue advances as in the success handler.
            m_vFIFOUsersScores[0].Failed(strError);
            m_vFIFOUsersScores.RemoveAt(0);

            if (m_vFIFOUsersScores.Count > 0)
            {
                if (IsLoggedIn && SystemManager.IsInternetConnection)
                {
                    IDGameCenterBinding.RetrieveUsersScores(m_vFIFOUsersScores[0].UsersIdArray, m_vFIFOUsersScores[0].LeaderboardID);
                }
                else
                {
                    for (int i = 0; i < m_vFIFOUsersScores.Count; i++)
                    {
                        m_vFIFOUsersScores[i].Failed(!IsLoggedIn ? "Not Logged in!" : "No Internet Connection");
                    }

                    m_vFIFOUsersScores.Clear();
                }
            }
        }
        else
        {
            Debug.LogError(GetType().ToString() + " -> m_vFIFOUsersScores.Count = " + m_vFIFOUsersScores.Count.ToString());
        }
    }
    //----------------------------------
    private void EvRetrieveUsersScoresFailed(string strLeaderboardID, string strError, Action<string, string> EventRetrieveScoresFailed)
    {
        // Used only for requests rejected before queuing; a null callback drops the failure.
        if (EventRetrieveScoresFailed != null)
        {
            EventRetrieveScoresFailed(strLeaderboardID, strError);
        }
    }
    #endregion

    #region Achievements
    /// <summary>
    /// Prosba o zapisanie wyniku osiąśniecia.
    /// </summary>
    public override void ReportAchievement(string strAchievementID, float fPercent)
    {
        // An unknown ID gets a 0.0 entry, so its first report always passes the 100 check below.
        if (!m_vCompletedAchievements.ContainsKey(strAchievementID))
        {
            m_vCompletedAchievements.Add(strAchievementID, 0.0f);
        }

        if (m_vCompletedAchievements[strAchievementID] < 100.0f)//Don't send reports on 100% in GameCenter, because after receiving them at every log in, this acheviemnt stats in bigger color.
        {
            // Cached before the login check, so a report made while logged out is kept for
            // ReportCachedAchievements to send later.
            CacheAchievement(strAchievementID, fPercent);

            if (IsLoggedIn)
            {
                IDGameCenterBinding.ReportAchievement(strAchievementID, fPercent);
            }
        }
    }
    //----------------------------------
    private void EvReportAchievementSuccess(string strAchievementID)
    {
        // A confirmed report leaves the cache, so ReportCachedAchievements stops resending it; a
        // failed report stays cached, because the failure handler does nothing.
        if (m_vCashedAchievements.ContainsKey(strAchievementID))
        {
            m_vCashedAchievements.Remove(strAchievementID);
        }
    }
    //----------------------------------
    private void EvReportAchievementFailed(string strAchievementID, string strError)
    {
    }
    //----------------------------------
    protected override void ReportCachedAchievements()
    {
        if (IsLoggedIn)
        {
            // Each cached entry is sent again on every call while logged in, and entries leave the
            // cache only through EvReportAchievementSuccess.
            Dictionary<string, float>.Enumerator tEnum = m_vCashedAchievements.GetEnumerator();
            while (tEnum.MoveNext())
            {
                IDGameCenterBinding.ReportAchievement(tEnum.Current.Key, tEnum.Current.Value);
            }
        }
    }
    #endregion

    #region Panels
    public override void ShowPanelLeaderboard()
    {
        if (IsLoggedIn)
        {
            SubmitCachedScores();
        }
        else if (IsServiceReady)
        {
            m_LoginCallback = ShowPanelLeaderboard;
            LogIn();
        }
    }
    //----------------
    public override void ShowPanelLeaderboard(string strLeaderboardID)
    {
        if (IsLoggedIn)
        {
            SubmitCachedScores();
        }
        else if (IsServiceReady)
        {
            // The ID is stored because EvLogInSuccess passes m_strLoginCallback_val back to the
            // callback; a second call before the login completes overwrites both.
            m_LoginCallback_string = ShowPanelLeaderboard;
            m_strLoginCallback_val = strLeaderboardID;
            LogIn();
        }
    }

    //----------------
    public override void ShowPanelAchievements()
    {
        if (IsLoggedIn)
        {
            ReportCachedAchievements();
        }
        else if (IsServiceReady)
        {
            // Same deferred pattern as ShowPanelLeaderboard(): after a successful login this
            // method runs again and sends the cached achievements.
            m_LoginCallback = ShowPanelAchievements;
            LogIn();
        }
    }
    #endregion

    #region Aliases
    public override void RetrieveAliases(string[] tPlayersID, Action<List<IDGameCenterUserData>> EventRetrieveUsersAliasesSuccess, Action<string> EventRetrieveUsersAliasesFailed)
    {
        // Alias requests share the user-data FIFO, so they queue behind any pending user-data
        // requests.
        RetrieveUsersData(tPlayersID, EventRetrieveUsersAliasesSuccess, EventRetrieveUsersAliasesFailed);
    }
    #endregion
}
