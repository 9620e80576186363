/*
 * Simulates a game-center service on the local machine so game code can run login, achievement,
 * score, friend and avatar flows without a real backend. Each public static call creates a
 * throwaway GameObject carrying this component, starts a coroutine on it that waits a random
 * delay, picks success or failure by random chance (sometimes also by whether a file exists),
 * raises the matching static event and then destroys the GameObject. Leaderboards and player lists
 * are semicolon-separated text files in the "#DebugStuff" folder under Application.dataPath. The
 * only shared runtime state is the static authentication flag and the static events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

using Prime31;

/// <summary>
/// Used both as a persistent MonoBehaviour type and as the host of static entry points; instances
/// exist only while one simulated request is in flight.
/// </summary>
public class IDGameCenterBinding : MonoBehaviour
{
	/// <summary>
	/// Events fire from a coroutine after the delay, never inside the public call that started the
	/// request, so a subscriber added right after the call still receives the result.
	/// </summary>
	public static event Action EventLogInSuccess;
	public static event Action<string> EventLogInFailed;
	
	public static event Action EventLogOutSuccess;

	public static event Action<string> EventReportAchievementSuccess;
	public static event Action<string, string> EventReportAchievementFailed;
	
	public static event Action<string> EventReportScoreSuccess;
	public static event Action<string> EventReportScoreFailed;

	public static event Action<Dictionary<string, IDGameCenterUserData>> EventRetrieveFriendsSuccess;
	public static event Action<string> EventRetrieveFriendsFailed;
	
	public static event Action<string, List<IDGameCenterUserData>> EventRetrieveUsersScoresSuccess;
	public static event Action<string> EventRetrieveUsersScoresFailed;
	
	public static event Action<List<IDGameCenterUserData>> EventRetrieveUserDataSuccess;
	public static event Action<string> EventRetrieveUserDataFailed;
	
	public static event Action<string> EventRetrieveUserAvatarSuccess;
	public static event Action<string> EventRetrieveUserAvatarFailed;
	
	/// <summary>
	/// Derived from the device name, so every session on the same device reports as the same
	/// player, for example device "Lab-PC" becomes "ID_Lab-PC"; ReportScore matches leaderboard
	/// rows against this value.
	/// </summary>
	public static string PlayerIdentifier
	{
		get
		{
			return "ID_" + SystemInfo.deviceName;
		}
	}

	public static string PlayerAlias
	{
		get
		{
			return SystemInfo.deviceName;
		}
	}

	public static bool IsPlayerAuthenticated
	{
		get
		{
			return m_bPlayerAuthenticated;
		}
	}
	/// <summary>
	/// Set only by the login and logout coroutines, so it stays unchanged until their delay has
	/// passed.
	/// </summary>
	private static bool m_bPlayerAuthenticated = false;

	private void Awake() 
	{
		// Keeps the handler alive across scene loads so a pending coroutine still finishes, raises
		// its event and destroys itself.
		DontDestroyOnLoad(this.gameObject);
	}

	#region Interface

	//Logging in
	public static void LogIn()
	{
		// Each call gets its own GameObject, so several requests can be in flight at once without
		// sharing coroutine state.
		GameObject coHandler = new GameObject();
		IDGameCenterBinding coCenter = coHandler.AddComponent<IDGameCenterBinding>();
		coCenter.ObjLogIn();
	}
	
	private void ObjLogIn()
	{
		StartCoroutine(LogInCoroutine());
	}
	
	private IEnumerator LogInCoroutine()
	{
		// Random latency of 0.1 to 0.5 seconds stands in for network time.
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.5f));

		// Random.value lies in [0, 1], so roughly four calls in five succeed; this same 0.8
		// threshold decides success in the other requests.
		if (UnityEngine.Random.value < 0.8f)
		{
			IDGameCenterBinding.m_bPlayerAuthenticated = true;
			
			if (IDGameCenterBinding.EventLogInSuccess != null)
			{
				IDGameCenterBinding.EventLogInSuccess();
			}
		}
		else
		{
			IDGameCenterBinding.m_bPlayerAuthenticated = false;
			
			if (IDGameCenterBinding.EventLogInFailed != null)
			{
				IDGameCenterBinding.EventLogInFailed("IDGameCenterBinding -> LogIn -> Failed!");
			}
		}
		
		// Runs after either branch, so each request's GameObject is removed once its event has
		// fired.
		Destroy(this.gameObject);
	}

	//Logging out
	public static void LogOut()
	{
		GameObject coHandler = new GameObject();
		IDGameCenterBinding coCenter = coHandler.AddComponent<IDGameCenterBinding>();
		coCenter.ObjLogOut();
	}
	
	private void ObjLogOut()
	{
		StartCoroutine(LogOutCoroutine());
	}
	
	private IEnumerator LogOutCoroutine()
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.5f));
		
		// Logout has no failure branch; the flag is cleared every time.
		IDGameCenterBinding.m_bPlayerAuthenticated = false;
		
		if (IDGameCenterBinding.EventLogOutSuccess != null)
		{
			IDGameCenterBinding.EventLogOutSuccess();
		}
		
		Destroy(this.gameObject);
	}

	//Reporting achievements
	public static void ReportAchievement(string strAchievementID)
	{
		GameObject coHandler = new GameObject();
		IDGameCenterBinding coCenter = coHandler.AddComponent<IDGameCenterBinding>();
		coCenter.ObjReportAchievement(strAchievementID);
	}
	
	public static void ReportAchievement(string strAchievementID, float fPercent)
	{
		GameObject coHandler = new GameObject();
		IDGameCenterBinding coCenter = coHandler.AddComponent<IDGameCenterBinding>();
		coCenter.ObjReportAchievement(strAchievementID);
	}
	
	private void ObjReportAchievement(string strAchievementID)
	{
		StartCoroutine(ReportAchievementCoroutine(strAchievementID));
	}
	
	private IEnumerator ReportAchievementCoroutine(string strAchievementID)
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.5f));
		
		if (UnityEngine.Random.value < 0.8f)
		{
			if (IDGameCenterBinding.EventReportAchievementSuccess != null)
			{
				IDGameCenterBinding.EventReportAchievementSuccess(strAchievementID);
			}
		}
		else
		{
			if (IDGameCenterBinding.EventReportAchievementFailed != null)
			{
				IDGameCenterBinding.EventReportAchievementFailed(strAchievementID, "IDGameCenterBinding -> ReportAchievement -> Failed!");
			}
		}
		
		Destroy(this.gameObject);
	}

	//Reporting score
	public static void ReportScore(string strLeaderboardID, long nValue)
	{
		GameObject coHandler = new GameObject();
		IDGameCenterBinding coCenter = coHandler.AddComponent<IDGameCenterBinding>();
		coCenter.ObjReportScore(strLeaderboardID, nValue);
	}
	
	private void ObjReportScore(string strLeaderboardID, long nValue)
	{
		StartCoroutine(ReportScoreCoroutine(strLeaderboardID, nValue));
	}
	
	private IEnumerator ReportScoreCoroutine(string strLeaderboardID, long nValue)
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.5f));
		
		// A score is only recorded into an existing leaderboard file; the file is never created
		// here.
		if (FileExist("GCL_" + strLeaderboardID + ".txt"))
		{
			if (UnityEngine.Random.value < 0.8f)
			{
				//Save score for logged in player in leaderboard
				//Sort leaderboard

				List<IDGameCenterUserData> players = LoadLeaderboard("GCL_" + strLeaderboardID + ".txt");
				// The player's row is found by PlayerIdentifier; at most one row is updated
				// because the loop stops at the first match.
				bool found_player = false;

				for (int i = 0; i < players.Count; ++i)
				{
					if (players[i]._Id == IDGameCenterBinding.PlayerIdentifier)
					{
						// The new value replaces the old one even when lower, for example a stored
						// 500 becomes 300 after reporting 300.
						players[i]._Value = nValue;
						found_player = true;
						break;
					}
				}

				if (!found_player)
				{
					// A new row gets rank 0 because this constructor leaves _Rank at its default;
					// ranks are never recomputed after sorting.
					players.Add(new IDGameCenterUserData(true, IDGameCenterBinding.PlayerIdentifier, IDGameCenterBinding.PlayerAlias, string.Empty, nValue));
				}

				// Load, update, sort and save happen with no yield in between, so overlapping
				// score reports on the main thread cannot interleave their file edits.
				players.Sort(SortFriends);
				SaveLeaderboard(players, "GCL_" + strLeaderboardID + ".txt");
				
				if (IDGameCenterBinding.EventReportScoreSuccess != null)
				{
					IDGameCenterBinding.EventReportScoreSuccess(strLeaderboardID);
				}
			}
			else
			{
				if (IDGameCenterBinding.EventReportScoreFailed != null)
				{
					IDGameCenterBinding.EventReportScoreFailed("IDGameCenterBinding -> ReportScore -> Failed!");
				}
			}
		}
		else
		{
			if (IDGameCenterBinding.EventReportScoreFailed != null)
			{
				IDGameCenterBinding.EventReportScoreFailed("IDGameCenterBinding -> RetrieveUsersScores -> Leaderboard: " + "GCL_" + strLeaderboardID + ".txt -> does not exist!");
			}
		}
		
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Orders by _Value descending: values 10, 30, 20 sort to 30, 20, 10; equal values return 0 and
	/// List.Sort may reorder them.
	/// </summary>
	private int SortFriends(IDGameCenterUserData cFr1, IDGameCenterUserData cFr2)
	{
		if (cFr1._Value < cFr2._Value)
			return 1;
		else if (cFr1._Value > cFr2._Value)
			return -1;
		
		return 0;
	}

	//Retrieving friends
	public static void RetrieveFriends()
	{
		GameObject coHandler = new GameObject();
		IDGameCenterBinding coCenter = coHandler.AddComponent<IDGameCenterBinding>();
		coCenter.ObjRetrieveFriends();
	}
	
	private void ObjRetrieveFriends()
	{
		StartCoroutine(RetrieveFriendsCoroutine());
	}
	
	private IEnumerator RetrieveFriendsCoroutine()
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.5f));	

		if (UnityEngine.Random.value < 0.8f)
		{
			if (IDGameCenterBinding.EventRetrieveFriendsSuccess != null)
			{
				// LoadUsersFromFile returns an empty dictionary when the file is missing, so
				// success can carry no friends.
				IDGameCenterBinding.EventRetrieveFriendsSuccess(IDGameCenterBinding.LoadUsersFromFile("GC_Friends.txt"));
			}
		}
		else
		{
			if (IDGameCenterBinding.EventRetrieveFriendsFailed != null)
			{
				IDGameCenterBinding.EventRetrieveFriendsFailed("IDGameCenterBinding -> RetrieveFriends -> Failed!");
			}
		}
		
		Destroy(this.gameObject);
	}

	//Retrieving other users scores
	public static void RetrieveUsersScores(string[] strUsersIdArray, string strLeaderboardId)
	{
		GameObject coHandler = new GameObject();
		IDGameCenterBinding coCenter = coHandler.AddComponent<IDGameCenterBinding>();
		coCenter.ObjRetrieveUsersScores(strUsersIdArray, strLeaderboardId);
	}
	
	private void ObjRetrieveUsersScores(string[] strUsersIdArray, string strLeaderboardId)
	{
		StartCoroutine(RetrieveUsersScoresCoroutine(strUsersIdArray, strLeaderboardId));
	}
	
	private IEnumerator RetrieveUsersScoresCoroutine(string[] strUsersIdArray, string strLeaderboardId)
	{
		// Uses a longer 1.1 to 1.5 second delay than the other requests.
		yield return new WaitForSeconds(UnityEngine.Random.Range(1.1f, 1.5f));

		if (FileExist("GCL_" + strLeaderboardId + ".txt"))
		{
			if (UnityEngine.Random.value < 0.8f)
			{
				List<IDGameCenterUserData> users = LoadLeaderboard("GCL_" + strLeaderboardId + ".txt");

				// Iterates backwards because RemoveAt shifts later elements down; going from the
				// end keeps the indexes still to visit valid.
				for (int i = users.Count - 1; i >= 0; --i)
				{
					bool found = false;
					for (int j = 0; j < strUsersIdArray.Length; ++j)
					{
						if (users[i]._Id == strUsersIdArray[j])
						{
							found = true;
							break;
						}
					}

					if (!found)
					{
						users.RemoveAt(i);
					}
				}

				// The filtered list keeps the file's saved order and may be empty if no requested
				// id matched; this still counts as success.
				if (IDGameCenterBinding.EventRetrieveUsersScoresSuccess != null)
				{
					IDGameCenterBinding.EventRetrieveUsersScoresSuccess(strLeaderboardId, users);
				}
			}
			else
			{
				if (IDGameCenterBinding.EventRetrieveUsersScoresFailed != null)
				{
					IDGameCenterBinding.EventRetrieveUsersScoresFailed("IDGameCenterBinding -> RetrieveUsersScores -> Failed!");
				}
			}
		}
		else
		{
			if (IDGameCenterBinding.EventRetrieveUsersScoresFailed != null)
			{
				IDGameCenterBinding.EventRetrieveUsersScoresFailed("IDGameCenterBinding -> RetrieveUsersScores -> Leaderboard: " + "GCL_" + strLeaderboardId + ".txt -> does not exist!");
			}
		}
		
		Destroy(this.gameObject);
	}

	//Retrieving user alias and other data like alias and aliasImagePath
	public static void RetrieveUsersData(string[] strPlayerIdArray, bool bLoadProfileImages, bool bLoadLargeProfileImages)
	{
		GameObject coHandler = new GameObject();
		IDGameCenterBinding coCenter = coHandler.AddComponent<IDGameCenterBinding>();
		coCenter.ObjRetrieveUsersData(strPlayerIdArray, bLoadProfileImages, bLoadLargeProfileImages);
	}
	
	private void ObjRetrieveUsersData(string[] strUsersIdArray, bool bLoadProfileImages, bool bLoadLargeProfileImages)
	{
		StartCoroutine(RetrieveUsersDataCoroutine(strUsersIdArray, bLoadProfileImages, bLoadLargeProfileImages));
	}
	
	private IEnumerator RetrieveUsersDataCoroutine(string[] strUsersIdArray, bool bLoadProfileImages, bool bLoadLargeProfileImages)
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.5f));

		if (UnityEngine.Random.value < 0.8f)
		{
			Dictionary<string, IDGameCenterUserData> all_list = IDGameCenterBinding.LoadUsersFromFile("GC_Players.txt");
			List<IDGameCenterUserData> current_list = new List<IDGameCenterUserData>();
			// Output follows the order of the requested ids; unknown ids are dropped, and an id
			// requested twice is added twice.
			for(int i = 0; i < strUsersIdArray.Length; ++i)
			{
				if (all_list.ContainsKey(strUsersIdArray[i]))
				{
					current_list.Add(all_list[strUsersIdArray[i]]);
				}
			}
			
			if (IDGameCenterBinding.EventRetrieveUserDataSuccess != null)
			{
				IDGameCenterBinding.EventRetrieveUserDataSuccess(current_list);
			}
		}
		else
		{
			if (IDGameCenterBinding.EventRetrieveUserDataFailed != null)
			{
				IDGameCenterBinding.EventRetrieveUserDataFailed("IDGameCenterBinding -> RetrieveUsersData -> Failed!");
			}
		}
		
		Destroy(this.gameObject);
	}

	//Retrieving user avatar image
	public static void RetrieveUserAvatar(string strUserId)
	{
		GameObject coHandler = new GameObject();
		IDGameCenterBinding coCenter = coHandler.AddComponent<IDGameCenterBinding>();
		coCenter.ObjRetrieveUsersAvatar(strUserId);
	}
	
	private void ObjRetrieveUsersAvatar(string strUserId)
	{
		StartCoroutine(RetrieveUsersAvatarCoroutine(strUserId));
	}
	
	private IEnumerator RetrieveUsersAvatarCoroutine(string strUserId)
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.5f));

		// Avatars are looked up as PNG files named by user id, e.g. id "p7" maps to
		// "avatar_p7.png" in the debug folder.
		string avatarPath = Application.dataPath + "/#DebugStuff/avatar_" + strUserId + ".png";

		// Failure is raised both when the file is missing and when the random check fails, with
		// the same message for both.
		if (File.Exists(avatarPath) && UnityEngine.Random.value < 0.8f)
		{
			if (IDGameCenterBinding.EventRetrieveUserAvatarSuccess != null)
			{
				IDGameCenterBinding.EventRetrieveUserAvatarSuccess(avatarPath);
			}
		}
		else
		{
			if (IDGameCenterBinding.EventRetrieveUserAvatarFailed != null)
			{
				IDGameCenterBinding.EventRetrieveUserAvatarFailed("IDGameCenterBinding -> EventRetrieveUserAvatarFailed -> Failed!");
			}
		}

		Destroy(this.gameObject);
	}

	#endregion

	#region Utils

	private void SaveLeaderboard(List<IDGameCenterUserData> vFriendList, string strFileName)
	{
		// An empty list writes nothing, so the existing file keeps its previous contents.
		if (vFriendList.Count > 0)
		{
			string[] vFriendArray = new string[vFriendList.Count];
			for (int i = 0; i < vFriendList.Count; ++i)
			{
				// Each line is id;alias;value;rank, the four fields LoadLeaderboard reads back by
				// position; the avatar path is not written, and a field containing ';' would shift
				// the fields on reload.
				vFriendArray[i] = vFriendList[i]._Id + ";" +  vFriendList[i]._Alias + ";" + vFriendList[i]._Value.ToString() + ";" + vFriendList[i]._Rank;
			}
			
			File.WriteAllLines(Application.dataPath + "/#DebugStuff/" + strFileName, vFriendArray);
		}
	}

	private List<IDGameCenterUserData> LoadLeaderboard(string strFileName)
	{
		List<IDGameCenterUserData> vFriendList = new List<IDGameCenterUserData>();
		
		// File.ReadAllLines throws when the file is missing, which is why both callers check
		// FileExist first.
		string[] saveArray = File.ReadAllLines(Application.dataPath + "/#DebugStuff/" + strFileName);
		// A malformed line is logged and skipped; the lines after it are still read. A later save
		// rewrites the file without the skipped lines.
		foreach(string player in saveArray)
		{
			try
			{
				if (saveArray.Length > 0)
				{
					string[] playerData = player.Split(';');
					// A line with fewer than four fields throws IndexOutOfRangeException and a
					// non-numeric value or rank throws FormatException; both land in the catch
					// below.
					vFriendList.Add(new IDGameCenterUserData(true, playerData[0], playerData[1], string.Empty, long.Parse(playerData[2]), int.Parse(playerData[3])));
				}
			}
			catch(Exception e)
			{
				Debug.LogError("Dane w pliku " + Application.dataPath + "/#DebugStuff/" + strFileName + " sa nieprawidlowe -> " + e.Message);
			}
		}
		
		return vFriendList;
	}
	
	public static Dictionary<string, IDGameCenterUserData> LoadUsersFromFile(string strFileName)
	{
		Dictionary<string, IDGameCenterUserData> vFriendList = new Dictionary<string, IDGameCenterUserData>();

		// A missing file yields an empty dictionary instead of an exception.
		if (File.Exists(Application.dataPath + "/#DebugStuff/" + strFileName))
		{
			string[] saveArray = IDUtils.UtilFile.ReadAllLines(Application.dataPath + "/#DebugStuff/" + strFileName);
			foreach(string player in saveArray)
			{
				if (saveArray.Length > 0)
				{
					try
					{
						string[] playerData = player.Split(';');
						// A duplicate id, like a malformed line, is logged and skipped; the first entry stays.
						vFriendList.Add(playerData[0], new IDGameCenterUserData(true, playerData[0], playerData[1], string.Empty, long.Parse(playerData[2]), int.Parse(playerData[3])));
					}
					catch(Exception e)
					{
						Debug.LogError("Dane w pliku " + Application.dataPath + "/#DebugStuff/" + strFileName + " sa nieprawidlowe -> " + e.Message);
					}
				}
			}
		}
		
		return vFriendList;
	}

	/// <summary>
	/// Writes the same line format that LoadUsersFromFile parses, so a saved list can be reloaded
	/// keyed by id; avatar paths come back empty.
	/// </summary>
	public static void SaveUsersToFile(List<IDGameCenterUserData> vFriendList, string strFileName)
	{
		if (vFriendList.Count > 0)
		{
			string[] vFriendArray = new string[vFriendList.Count];
			for (int i = 0; i < vFriendList.Count; ++i)
			{
				vFriendArray[i] = vFriendList[i]._Id + ";" +  vFriendList[i]._Alias + ";" + vFriendList[i]._Value.ToString() + ";" + vFriendList[i]._Rank;
			}

			File.WriteAllLines(Application.dataPath + "/#DebugStuff/" + strFileName, vFriendArray);
		}
	}

	/// <summary>
	/// Takes a bare file name and resolves it inside the same debug folder the load and save
	/// helpers use.
	/// </summary>
	public static bool FileExist(string strFileName)
	{
		return File.Exists(Application.dataPath + "/#DebugStuff/" + strFileName);
	}
    #endregion
}
