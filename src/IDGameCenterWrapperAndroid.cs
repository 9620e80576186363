#if ID_GOOGLE_PLAY_SERVICES && UNITY_ANDROID
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using Prime31;

public class IDGameCenterWrapperAndroid : IDGameCenterWrapper {
	private GPGPlayerInfo m_PlayerInfo = null;
	private string m_strAvatarsPath;
	private Dictionary<string, string> m_vLeaderboadDictionary;
	private Dictionary<string, string> m_vInvertLeaderboadDictionary;
	private Dictionary<string, string> m_vAchiementDictionary;
	private Dictionary<string, string> m_vInvertAchievementDictionary;
	
	public override string ServiceName {
		get { return "GOOGLE PLAY SERVICES"; }
	}
	
	public override string ShortServiceName {
		get { return "g+"; }
	}
	
	#region LIFE
	protected override void Awake(){
		base.Awake();
		if(singleton == this) {
			GPGManager.authenticationSucceededEvent += EvLogInSuccess;
			GPGManager.userSignedOutEvent += EvLogOutSuccess;
			GPGManager.authenticationFailedEvent += EvPlayerLogInFailed;
			GPGManager.loadScoresSucceededEvent += EvRetrieveUsersScoresSuccess;
			GPGManager.loadScoresFailedEvent += EvRetrieveUsersScoresFailed;
			GPGManager.submitScoreSucceededEvent += EvReportScoreSuccess;
			GPGManager.submitScoreFailedEvent += EvReportScoreFailed;
			GPGManager.unlockAchievementSucceededEvent += EvReportAchievementSuccess;
			GPGManager.incrementAchievementSucceededEvent += EvReportAchievementSuccess;
			GPGManager.reloadDataForKeySucceededEvent += EvRetrieveMetadataSuccess;
			
			m_vLeaderboadDictionary = new Dictionary<string,string> {
				{"Test_GlobalHS", "LEADERBOARD_ID_PLACEHOLDER" }
			};
			
			m_vInvertLeaderboadDictionary = new Dictionary<string, string>();
			
			foreach(KeyValuePair<string, string> v in m_vLeaderboadDictionary) {
				m_vInvertLeaderboadDictionary.Add(v.Value, v.Key);
			}
					
			m_vAchiementDictionary = new Dictionary<string,string> {
				{"TEST_ACH", "ACHIEVEMENT_ID_PLACEHOLDER"}
			};
			
			m_vInvertAchievementDictionary = new Dictionary<string, string>();
			
			foreach(KeyValuePair<string, string> v in m_vAchiementDictionary) {
				m_vInvertAchievementDictionary.Add(v.Value, v.Key);
			}
			
			m_strAvatarsPath = Application.persistentDataPath + "/Avatars";
			
			try {
				if(!Directory.Exists(m_strAvatarsPath)) {
					Directory.CreateDirectory(m_strAvatarsPath);
				}
			} catch(System.Exception e) {
				Debug.LogWarning("Nie udalo sie utworzyc katalogu " + m_strAvatarsPath + "\n" + e.Message);
			}
		}
	}
	
	protected override void OnDestroy() {
		if(singleton == this) {
			GPGManager.authenticationSucceededEvent -= EvLogInSuccess;
			GPGManager.userSignedOutEvent -= EvLogOutSuccess;
			GPGManager.authenticationFailedEvent -= EvPlayerLogInFailed;
			GPGManager.loadScoresSucceededEvent -= EvRetrieveUsersScoresSuccess;
			GPGManager.loadScoresFailedEvent -= EvRetrieveUsersScoresFailed;
			GPGManager.submitScoreSucceededEvent -= EvReportScoreSuccess;
			GPGManager.submitScoreFailedEvent -= EvReportScoreFailed;
			GPGManager.unlockAchievementSucceededEvent -= EvReportAchievementSuccess;
			GPGManager.incrementAchievementSucceededEvent -= EvReportAchievementSuccess;
			GPGManager.reloadDataForKeySucceededEvent -= EvRetrieveMetadataSuccess;
		}
		base.OnDestroy();
	}
	
	private void Start() {
		if( !WasCancelPressed && SystemManager.IsInternetConnection ) {
			PlayGameServices.attemptSilentAuthentication();
		}
	}
	
	protected override void OnApplicationPause(bool bPause) {
		base.OnApplicationPause(bPause);
		if(!bPause) {
			if( !WasCancelPressed && SystemManager.IsInternetConnection ) {
				PlayGameServices.attemptSilentAuthentication();
			}
		}
	}
	#endregion
	
	#region LOGIN
	public override bool IsLoggedIn {
		get {
			return m_PlayerInfo != null && PlayGameServices.isSignedIn();
		}
	}
	
	public override void LogIn() {
		if(IsLoggedIn == false && IsLogging == false) {
			FireEventStartLoggingIn();
			IsLogging = true;
			PlayGameServices.authenticate();
		}
	}

	public override void LogOut(){
		if(IsLoggedIn == true){
			WasCancelPressed = true;
			m_PlayerInfo = null;
			PlayGameServices.signOut();
			FireEventLogOutCompleted();
		}
	}
	
	// A log-out made in LogOut has already cleared the player and told the listeners.
	private void EvLogOutSuccess() {
		if(m_PlayerInfo != null) {
			m_PlayerInfo = null;
			FireEventLogOutCompleted();
		}
	}
	
	protected void EvLogInSuccess(string strPlayedID) {
		IsLogging = false;
		m_PlayerInfo = PlayGameServices.getLocalPlayerInfo();
		
		if(m_LoginCallback != null) { m_LoginCallback(); }
		m_LoginCallback = null;
		
		if(m_LoginCallback_string != null) { m_LoginCallback_string(m_strLoginCallback_val); }
		m_strLoginCallback_val = string.Empty;
		m_LoginCallback_string = null;
		
		WasCancelPressed = false;
		SendGCAlias();
		
		if( PlayerPrefsWrapper.GetIntSecure("LoggedToGC", 0) == 0 ) {
			InitAchievements();
			
			EvLoggedToGCForTheFirstTime();
		}
		
		FireEventLogInSuccess();
	}

	protected void EvPlayerLogInFailed(string strError) {
		IsLogging = false;
		if(strError.Contains("cancelled") || strError.Contains("disabled")) {
			WasCancelPressed = true;
		}
		
		m_LoginCallback = null;
		m_LoginCallback_string = null;
		m_strLoginCallback_val = string.Empty;
		IsLogging = false;
		FireEventLogInFailed(strError);
		
		if( !SystemManager.IsInternetConnection ) {
			EtceteraAndroid.showToast("No Internet Connection!", true);
		}
	}
	
	public override string PlayerIdentifier {
		get {
			return ( m_PlayerInfo != null ? m_PlayerInfo.playerId : string.Empty );
		}
	}

	public override string PlayerAlias {
		get {
			return ( m_PlayerInfo != null ? m_PlayerInfo.name : string.Empty );
		}
	}
	#endregion
	
	#region FRIENDS
	public override void RetrieveFriends() {
		if(IsLoggedIn) {
			if(m_vLeaderboadDictionary.Count > 0) {
				m_vFriends.Clear();
				
				List<string> vValues = new List<string>(m_vLeaderboadDictionary.Values);
		
				for(int i = 0; i < vValues.Count - 1; ++i) {
					m_vFIFOUsersScores.Add(new RetrieveUsersScoresData(null, vValues[i], true, false, EvRetrieveFriendScoresSucess, EvRetrieveFriendsScoresFailed));
				}
		
				m_vFIFOUsersScores.Add(new RetrieveUsersScoresData(null, vValues[vValues.Count - 1], true, false, EvRetrieveFriendsScoressCompletedSuccess, EvRetrieveFriendsScoressCompletedFailed));
				
				if(m_vFIFOUsersScores.Count == 1) {
					PlayGameServices.loadScoresForLeaderboard(m_vFIFOUsersScores[0].LeaderboardID, GPGLeaderboardTimeScope.AllTime, m_vFIFOUsersScores[0].IsSocial, m_vFIFOUsersScores[0].IsPersonalWindow);
				}				
			} else {
				EvRetrieveFriendsScoressCompletedFailed(string.Empty, "EventRetrieveFriendsFailed -> LeaderboadDictionary.Count = 0!");
			}
		} else {
			EvRetrieveFriendsScoressCompletedFailed(string.Empty, "EventRetrieveFriendsFailed -> Not Logged In!");
		}
	}
	
	public override void RetrieveAppFriends(string strLeadernboardID) {
		if(!m_RetrievingAppFriendsState.IsRetrievingAppFriends) {
			
			m_RetrievingAppFriendsState.Start(strLeadernboardID);
			
			m_vFIFOUsersScores.Add(new RetrieveUsersScoresData(null, m_vLeaderboadDictionary[strLeadernboardID], true, false, EvRetrieveAppFriendsSuccess, EvRetrieveAppFriendsFailed));
			if(m_vFIFOUsersScores.Count == 1) {
				PlayGameServices.loadScoresForLeaderboard(m_vFIFOUsersScores[0].LeaderboardID, GPGLeaderboardTimeScope.AllTime, m_vFIFOUsersScores[0].IsSocial, m_vFIFOUsersScores[0].IsPersonalWindow);
			}
		}
	}
	
	private void EvRetrieveAppFriendsSuccess(string strLeaderboardID, List<IDGameCenterUserData> vFriends) {
		m_vAppFriends.Clear();
		for(int i = 0; i < vFriends.Count; ++i) {
			if(!m_vAppFriends.ContainsKey(vFriends[i]._Id)) {
				m_vAppFriends.Add(vFriends[i]._Id, vFriends[i]);
			}
		}

		m_RetrievingAppFriendsState.Success();
		FireEventRetrieveAppFriendsSuccess(strLeaderboardID, m_vAppFriends);
	}
	
	private void EvRetrieveAppFriendsFailed(string strLeaderboard, string strError) {
		FireEventRetrieveAppFriendsFailed(m_RetrievingAppFriendsState.LeaderboardID, strError);
		m_RetrievingAppFriendsState.Failed();
	}
	
	private void EvRetrieveFriendScoresSucess(string strLeaderboardID, List<IDGameCenterUserData> vUsersScores) {
		for(int i = 0; i < vUsersScores.Count; ++i) {
			if(m_vFriends.ContainsKey(vUsersScores[i]._Id)) {
				m_vFriends[vUsersScores[i]._Id].Init(vUsersScores[i]);
			} else {
				m_vFriends.Add(vUsersScores[i]._Id, new IDGameCenterUserData(vUsersScores[i]));
			}
		}
	}
	
	private void EvRetrieveFriendsScoresFailed(string strLeaderboardID, string strError) {
	}
	
	private void EvRetrieveFriendsScoressCompletedSuccess(string strLeaderboardID, List<IDGameCenterUserData> vUsersScores) {	
		for(int i = 0; i < vUsersScores.Count; ++i) {
			if(m_vFriends.ContainsKey(vUsersScores[i]._Id)) {
				m_vFriends[vUsersScores[i]._Id].Init(vUsersScores[i]);
			} else {
				m_vFriends.Add(vUsersScores[i]._Id, new IDGameCenterUserData(vUsersScores[i]));
			}
		}
		
		FireEventRetrieveFriendsSuccess(m_vFriends);
		EvRetrieveUsersDataSuccess(m_vFriends);
	}
	
	private void EvRetrieveFriendsScoressCompletedFailed(string strLeaderboardID, string strError) {
		if(m_vFriends.Count > 0) {
			FireEventRetrieveFriendsSuccess(m_vFriends);
			EvRetrieveUsersDataSuccess(m_vFriends);
		} else {
			FireEventRetrieveFriendsFailed(strError);
			EvRetrieveUsersDataFailed(strError);
		}
	}
	#endregion
	
	#region USER DATA
	public override void RetrieveUsersData(string[] strPlayerIdArray, Action<List<IDGameCenterUserData>> EventRetrieveUsersInfoSuccess, Action<string> EventRetrieveUsersInfoFailed) {		
		if(IsLoggedIn) {
			m_vFIFOUsersInfo.Add(new RetrieveUsersInfoData(strPlayerIdArray, EventRetrieveUsersInfoSuccess, EventRetrieveUsersInfoFailed));
		
			RetrieveFriends();
		} else {
			EvRetrieveUsersDataFailed("Not LoggedIn!", EventRetrieveUsersInfoFailed);
		}
	}
	
	private void EvRetrieveUsersDataSuccess(Dictionary<string, IDGameCenterUserData> vUsersData) {
		if(m_vFIFOUsersInfo.Count > 0) {
			for(int i = 0; i < m_vFIFOUsersInfo.Count; ++i) {
				string[] vUsersID = m_vFIFOUsersInfo[i].UsersIdArray;
				List<IDGameCenterUserData> vUsers = new List<IDGameCenterUserData>();
				for(int j = 0; j < vUsersID.Length; ++j) {
					if(vUsersData.ContainsKey(vUsersID[j])) {
						vUsers.Add(vUsersData[vUsersID[j]]);
					}
				}
				m_vFIFOUsersInfo[i].Success(vUsers);
			}
			m_vFIFOUsersInfo.Clear();
		}
	}
	
	private void EvRetrieveUsersDataFailed(string strError) {
		if(m_vFIFOUsersInfo.Count > 0 && m_vFIFOUsersInfo.Count > 0) {
			for(int i = 0; i < m_vFIFOUsersInfo.Count; ++i) {
				m_vFIFOUsersInfo[i].Failed(strError);
			}
			m_vFIFOUsersInfo.Clear();
		}
	}
		
	private void EvRetrieveUsersDataFailed(string strError, Action<string> EventRetrieveUsersInfoFailed) {
		if(EventRetrieveUsersInfoFailed != null) {
			EventRetrieveUsersInfoFailed(strError);
		}
	}
	
	public override void RetrieveUserAvatar(string strUserID, bool bLoadLargeAvatar) {
		IDGameCenterUserData userData = null;
		if(m_vFriends.ContainsKey(strUserID)) {
			userData = m_vFriends[strUserID];
		}
		
		if(userData == null && m_vAppFriends.ContainsKey(strUserID)) { 
			userData = m_vAppFriends[strUserID];
		}
		
		if(userData != null) {			
			Texture2D image = LoadUserAvatarFromFile(m_strAvatarsPath + "/" + userData._Id + ".jpg");
			if(image != null) {
				FireEventLoadUserAvatarSuccess(userData._Id, image);
			} else {
				StartCoroutine(DownloadAvatar(userData));
			}
		}
	}
	
	protected Texture2D LoadUserAvatarFromFile(string strImagePath) {
		Texture2D image = null;
		if(!string.IsNullOrEmpty(strImagePath) && File.Exists(strImagePath)) {
			try {
				byte[] bytes = File.ReadAllBytes(strImagePath);
				if(bytes != null) {
					image = new Texture2D(128, 128, TextureFormat.ARGB32, false);
					image.LoadImage(bytes);
				}
				if(image != null && image.width < 64) {
					Destroy(image);
					image = null;
				}
			} catch(System.Exception e) {
				Debug.LogWarning("Nie udalo sie zaladowac zdjecie gracza " + strImagePath + "\n" + e.Message);
				return null;
			}
		}
		
		return image;
	}
	
	protected IEnumerator DownloadAvatar(IDGameCenterUserData userData) {
		WWW www = new WWW(userData._AvatarPath);
		yield return www;
		
        float elapsedTime = 0.0f;
        while(www.isDone == false) {
            elapsedTime += Time.deltaTime;
            if(elapsedTime >= 4.0f) {
                break;
            }
            yield return null;
        }
		
		// Each read of www.texture makes a new texture, so it is read once.
		Texture2D coAvatar = string.IsNullOrEmpty(www.error) ? www.texture : null;
		if(coAvatar) {
			string image_path = m_strAvatarsPath + "/" + userData._Id + ".jpg";
			try {
				File.WriteAllBytes(image_path, www.bytes);
			} catch(System.Exception e) {
				Debug.LogWarning("Nie udalo sie zapisac zdjecie gracza " + image_path + "\n" + e.Message);
			}
			FireEventLoadUserAvatarSuccess(userData._Id, coAvatar);
		} else {
			FireEventLoadUserAvatarFailed(userData._Id, www.error);
		}
		www.Dispose();
	}
	#endregion
	
	#region LEADERBOARD
	public override void ReportScore(long lScore, string strLeaderboardID, bool bReportOnFacebook) {
		CacheScore(lScore, strLeaderboardID);
		
		if(IsLoggedIn) {
			if(m_vLeaderboadDictionary.ContainsKey(strLeaderboardID)) {
				PlayGameServices.submitScore(m_vLeaderboadDictionary[strLeaderboardID], lScore, string.Empty);
			} else {
				EvReportScoreFailed(strLeaderboardID, "Error: " + strLeaderboardID + " not exist");
			}
		} else {
			EvReportScoreFailed(strLeaderboardID, "Not LoggedIn!");
		}
	}
	
	public override void RetrieveUsersScores(string[] strUsersIdArray, string strLeaderboardID, Action<string, List<IDGameCenterUserData>> EventRetrieveScoresSuccess, Action<string, string> EventRetrieveScoresFailed) {
		if(IsLoggedIn) {
			m_vFIFOUsersScores.Add(new RetrieveUsersScoresData(strUsersIdArray, m_vLeaderboadDictionary[strLeaderboardID], false, false, EventRetrieveScoresSuccess, EventRetrieveScoresFailed));
			if(m_vFIFOUsersScores.Count == 1) {
				PlayGameServices.loadScoresForLeaderboard(m_vFIFOUsersScores[0].LeaderboardID, GPGLeaderboardTimeScope.AllTime, m_vFIFOUsersScores[0].IsSocial, m_vFIFOUsersScores[0].IsPersonalWindow);
			}
		} else {
			EvRetrieveUsersScoresFailed(strLeaderboardID, "Not LoggedIn!", EventRetrieveScoresFailed);
		}
	}
	
	public override void SubmitCachedScores() {
		if(IsLoggedIn) {
			Dictionary<string, long>.Enumerator enumer = m_vCashedLeaderboards.GetEnumerator();
			
			while(enumer.MoveNext()) {
				if(m_vLeaderboadDictionary.ContainsKey(enumer.Current.Key)) {
					PlayGameServices.submitScore(m_vLeaderboadDictionary[enumer.Current.Key], enumer.Current.Value, string.Empty);
				}
			}
		}
	}
	
	private void EvReportScoreSuccess(string strLeaderboardID, Dictionary<string, object> vExtraData) {
		FireEventReportScoreSuccess(strLeaderboardID);
	}

	private void EvReportScoreFailed(string strLeaderboardID, string strError) {
		FireEventReportScoreFailed(strError);
	}
	
	private void EvRetrieveUsersScoresSuccess(List<GPGScore> vResult) {
		if(m_vFIFOUsersScores.Count > 0) {
			List<IDGameCenterUserData> vUserScores = new List<IDGameCenterUserData>();

			for(int i = 0; i < vResult.Count; ++i) {
				vUserScores.Add(new IDGameCenterUserData(vResult[i]));
			}

			m_vFIFOUsersScores[0].Success(m_vFIFOUsersScores[0].LeaderboardID, vUserScores);
			m_vFIFOUsersScores.RemoveAt(0);

			if(m_vFIFOUsersScores.Count > 0) {
				if(IsLoggedIn && SystemManager.IsInternetConnection) {
					PlayGameServices.loadScoresForLeaderboard(m_vFIFOUsersScores[0].LeaderboardID, GPGLeaderboardTimeScope.AllTime, m_vFIFOUsersScores[0].IsSocial, m_vFIFOUsersScores[0].IsPersonalWindow);
				} else {
					for(int i = 0; i < m_vFIFOUsersScores.Count; ++i) {
						m_vFIFOUsersScores[i].Failed(!IsLoggedIn ? "Not Logged in!" : "No Internet Connection");
					}
					m_vFIFOUsersScores.Clear();
				}
			}
		} else {
			Debug.LogError(this.GetType().ToString() + " -> m_vFIFOUsersScores.Count = " + 0);
		}
	}
	
	private void EvRetrieveUsersScoresFailed(string strLeaderboardID, string strError) {
		if(m_vFIFOUsersScores.Count > 0) {
			m_vFIFOUsersScores[0].Failed(strError);
			m_vFIFOUsersScores.RemoveAt(0);
			
			if(m_vFIFOUsersScores.Count > 0) {
				if(IsLoggedIn && SystemManager.IsInternetConnection) {
					PlayGameServices.loadScoresForLeaderboard(m_vFIFOUsersScores[0].LeaderboardID, GPGLeaderboardTimeScope.AllTime, m_vFIFOUsersScores[0].IsSocial, m_vFIFOUsersScores[0].IsPersonalWindow);
				} else {
					for(int i = 0; i < m_vFIFOUsersScores.Count; ++i) {
						m_vFIFOUsersScores[i].Failed(!IsLoggedIn ? "Not Logged in!" : "No Internet Connection");
					}
					m_vFIFOUsersScores.Clear();
				}
			}
		} else {
			Debug.LogError(this.GetType().ToString() + " -> m_vFIFOUsersScores.Count = " + 0);
		}
	}
	
	private void EvRetrieveUsersScoresFailed(string strLeaderboardID, string strError, Action<string, string> EventRetrieveScoresFailed) {
		if(EventRetrieveScoresFailed != null)
			EventRetrieveScoresFailed(strLeaderboardID, strError);
	}
	#endregion
	
	#region ACHIVEMENTS
	private void InitAchievements(){
		List<GPGAchievementMetadata> allAchievements = PlayGameServices.getAllAchievementMetadata();
		for(int i = 0; i < allAchievements.Count; ++i) {
			if(m_vInvertAchievementDictionary.ContainsKey(allAchievements[i].achievementId) && allAchievements[i].progress > 0) {
				float achievementProgress = (float)allAchievements[i].progress * 100.0f;
				if(m_vCompletedAchievements.ContainsKey(m_vInvertAchievementDictionary[allAchievements[i].achievementId])) {
					if(m_vCompletedAchievements[m_vInvertAchievementDictionary[allAchievements[i].achievementId]] < achievementProgress) {
						m_vCompletedAchievements[m_vInvertAchievementDictionary[allAchievements[i].achievementId]] = achievementProgress;
						FireEventAchievementInitialized(m_vInvertAchievementDictionary[allAchievements[i].achievementId], achievementProgress);
					}
				} else {
					m_vCompletedAchievements.Add(m_vInvertAchievementDictionary[allAchievements[i].achievementId], achievementProgress);
					FireEventAchievementInitialized(m_vInvertAchievementDictionary[allAchievements[i].achievementId], achievementProgress);
				}
			}
		}
	}
	
	public override void ReportAchievement(string strAchievementID, float fPercent) {
		fPercent = Mathf.Clamp(fPercent, 0, 100);
		
		if(!m_vCompletedAchievements.ContainsKey(strAchievementID)) {
			m_vCompletedAchievements.Add(strAchievementID, 0.0f);
		}
		
		// Signed out, the progress is only cached; the achievements panel reports it after log-in.
		if(m_vCompletedAchievements[strAchievementID] < 100.0f) {
			if(fPercent >= 100.0f) {
				CacheAchievement(strAchievementID, fPercent);
				if(IsLoggedIn) { PlayGameServices.unlockAchievement(m_vAchiementDictionary[strAchievementID], true); }
				m_vCompletedAchievements[strAchievementID] = fPercent;
			} else {
				int percentageChangeToReport = Mathf.CeilToInt(fPercent - m_vCompletedAchievements[strAchievementID]);
				if(percentageChangeToReport > 0) {
					CacheAchievement(strAchievementID, percentageChangeToReport);
					if(IsLoggedIn) { PlayGameServices.incrementAchievement(m_vAchiementDictionary[strAchievementID], percentageChangeToReport); }
					m_vCompletedAchievements[strAchievementID] = fPercent;
				}
			}
		}
	}
	
	private void EvReportAchievementSuccess(string strAchievementID, bool bNewlyUnlocked) {
		// The service answers with its id; the cache is kept by name.
		if(m_vInvertAchievementDictionary.ContainsKey(strAchievementID)) {
			m_vCashedAchievements.Remove(m_vInvertAchievementDictionary[strAchievementID]);
		}
	}

	private void EvReportAchievementFailed(string strError) {
	}
	
	private void EvRetrieveMetadataSuccess(string strParam) {
		if(strParam == "GPGModelAllAchievementMetadataKey") {
			InitAchievements();
		}
	}
	
	protected override void CacheAchievement(string strAchievementName, float fPercent) {
		if(m_vCashedAchievements.ContainsKey(strAchievementName)) {
			if(fPercent >= 100.0f) {
				m_vCashedAchievements[strAchievementName] = fPercent;
			} else {
				m_vCashedAchievements[strAchievementName] = Mathf.Clamp(m_vCashedAchievements[strAchievementName] + fPercent, 0, 100);
			}
		} else {
			m_vCashedAchievements.Add(strAchievementName, fPercent);
		}
	}
	
	protected override void ReportCachedAchievements() {
		if(IsLoggedIn) {
			Dictionary<string, float>.Enumerator enumer = m_vCashedAchievements.GetEnumerator();
			
			while(enumer.MoveNext()) {
				if(m_vAchiementDictionary.ContainsKey(enumer.Current.Key)) {
					if(enumer.Current.Value >= 100.0f) {
						PlayGameServices.unlockAchievement(m_vAchiementDictionary[enumer.Current.Key], true);
					} else {
						PlayGameServices.incrementAchievement(m_vAchiementDictionary[enumer.Current.Key], Mathf.RoundToInt(enumer.Current.Value));
					}
				} else {
					Debug.LogError("Error: !AchiementDictionary.ContainsKey -> " + enumer.Current.Key);
				}
			}
		}
	}
	#endregion
	
	#region PANELS
	public override void ShowPanelLeaderboard() {
		if(IsLoggedIn) {
			SubmitCachedScores();
			PlayGameServices.showLeaderboards();
		} else if(IsServiceReady) {
			m_LoginCallback = ShowPanelLeaderboard;
			LogIn();
		}
	}
	
	public override void ShowPanelLeaderboard(string strLeaderboardID) {
		if(IsLoggedIn) {
			SubmitCachedScores();
			if(m_vLeaderboadDictionary.ContainsKey(strLeaderboardID)) {
				PlayGameServices.showLeaderboard(m_vLeaderboadDictionary[strLeaderboardID]);
			} else {
				PlayGameServices.showLeaderboards();
			}
		} else if(IsServiceReady) {
			m_LoginCallback_string = ShowPanelLeaderboard;
			m_strLoginCallback_val = strLeaderboardID;
			LogIn();
		}
	}
	
	public override void ShowPanelAchievements() {
		if(IsLoggedIn) {
			ReportCachedAchievements();
			PlayGameServices.showAchievements();
		} else if(IsServiceReady) {
			m_LoginCallback = ShowPanelAchievements;
			LogIn();
		}
	}
	#endregion
	
	#region ALIASES
	protected override void SendGCAlias() {
		string alias = PlayerPrefsWrapper.GetString("GC_Alias", string.Empty);
		
		if(!string.IsNullOrEmpty(PlayerAlias) && PlayerAlias != alias) {
			Hashtable table = new Hashtable();
			
			table.Add("id", PlayerIdentifier);
			table.Add("alias", PlayerAlias);
			
			NetTransporter.SendData("send_ggsalias", Json.encode(table), EvSendAliasCompleted);
        }
	}
	
	private void EvSendAliasCompleted(bool bSuccess, string json) {
		if(bSuccess) {
			PlayerPrefsWrapper.SetString("GC_Alias", PlayerAlias);
		}
	}

	public override void RetrieveAliases(string[] tPlayersID, Action<List<IDGameCenterUserData>> EventRetrieveUsersAliasesSuccess, Action<string> EventRetrieveUsersAliasesFailed) {
		if(SystemManager.IsInternetConnection) {
			m_vFIFOUsersAliases.Add(new RetrieveUsersAliasesData(tPlayersID, EventRetrieveUsersAliasesSuccess, EventRetrieveUsersAliasesFailed));
			if(m_vFIFOUsersAliases.Count == 1) {			
				NetTransporter.SendData("get_ggsalias", Prime31.Json.encode(tPlayersID), EvRetrieveAliasesCompleted);
			}
		} else if(EventRetrieveUsersAliasesFailed != null) {
			EventRetrieveUsersAliasesFailed("No Internet Connection");
		}
	}
	
	protected void EvRetrieveAliasesCompleted(bool bSuccess, string jSon) {
		if(bSuccess) {
			Dictionary<string, object> vAliases = null;
			try {
				vAliases = Json.decode<Dictionary<string, object>>(jSon);
			} catch(System.Exception exc) {
				EvRetrieveUsersAliasesFailed("EvRetrieveAliasesCompleted -> " + exc.Message);
				return;
			}
			if(vAliases == null) {
				EvRetrieveUsersAliasesFailed("EvRetrieveAliasesCompleted = null");
				return;
			}
			string val = string.Empty;
			string key = string.Empty;
			Dictionary<string, object>.Enumerator enumer = vAliases.GetEnumerator();
			Dictionary<string, string> vUsers = new Dictionary<string, string>();
			while(enumer.MoveNext()) {
				val = enumer.Current.Value as string;
                key = enumer.Current.Key;
				
				if(!vUsers.ContainsKey(key)) {
					vUsers.Add(key, val);
				} else {
					vUsers[key] = val;
				}
			}
			EvRetrieveUsersAliasesSuccess(vUsers);
		} else {
			EvRetrieveUsersAliasesFailed(jSon);
		}
	}
	
	private void EvRetrieveUsersAliasesSuccess(Dictionary<string, string> vUsersData) {		
		if(m_vFIFOUsersAliases.Count > 0) {
			List<IDGameCenterUserData> vUsers = new List<IDGameCenterUserData>();
			
			Dictionary<string, string>.Enumerator enumer = vUsersData.GetEnumerator();
			while(enumer.MoveNext()) {
				vUsers.Add(new IDGameCenterUserData(false, enumer.Current.Key, enumer.Current.Value, string.Empty, 0, 0));
			}
			
			m_vFIFOUsersAliases[0].Success(vUsers);
			m_vFIFOUsersAliases.RemoveAt(0);
			
			if(m_vFIFOUsersAliases.Count > 0) {
				if(SystemManager.IsInternetConnection) {
					NetTransporter.SendData("get_ggsalias", Json.encode(m_vFIFOUsersAliases[0].UsersIdArray), EvRetrieveAliasesCompleted);
				} else {
					for(int i = 0; i < m_vFIFOUsersAliases.Count; ++i) {
						m_vFIFOUsersAliases[i].Failed("No Internet Connection");
					}
					m_vFIFOUsersAliases.Clear();
				}
			}
		} else {
			Debug.LogError(this.GetType().ToString() + " -> m_vFIFOUsersAliases.Count = " + 0);
		}
	}
	
	private void EvRetrieveUsersAliasesFailed(string strError) {		
		if(m_vFIFOUsersAliases.Count > 0) {
			m_vFIFOUsersAliases[0].Failed(strError);
			m_vFIFOUsersAliases.RemoveAt(0);
			
			if(m_vFIFOUsersAliases.Count > 0) {
				if(SystemManager.IsInternetConnection) {
					NetTransporter.SendData("get_ggsalias", Json.encode(m_vFIFOUsersAliases[0].UsersIdArray), EvRetrieveAliasesCompleted);
				} else {
					for(int i = 0; i < m_vFIFOUsersAliases.Count; ++i) {
						m_vFIFOUsersAliases[i].Failed("No Internet Connection");
					}
					m_vFIFOUsersAliases.Clear();
				}
			}
		} else {
			Debug.LogError(this.GetType().ToString() + " -> m_vFIFOUsersInfo.Count = " + 0);
		}
	}
	#endregion
	
	public override void PrintAchievements() {
		List<GPGAchievementMetadata> vAchievements = PlayGameServices.getAllAchievementMetadata();
		
		for(int i = 0; i < vAchievements.Count; ++i) {
		}

	}
}
#endif
