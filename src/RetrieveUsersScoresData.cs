/*
 * Holds one leaderboard score request: the user IDs, the leaderboard ID and two flags. It also
 * holds success and failure callbacks, which Success and Failed call while they are still
 * attached. Listeners detach with RemoveDelegates, and CanBeRemoved reports when neither callback
 * is left.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public class RetrieveUsersScoresData
{
	private bool m_bIsSocial;
	private bool m_bIsPersonalWindow;
	private string[] m_tUsersIdArray;
	private string m_strLeaderboardID;

	private Action<string, string> EvRetrieveScoresFailed;
	private Action<string, List<IDGameCenterUserData>> EvRetrieveScoresSuccess;

	public RetrieveUsersScoresData(string[] tUsersIdArray, string strLeaderboardID, bool bIsSocial, bool bIsPersonalWindow, Action<string, List<IDGameCenterUserData>> EventRetrieveScoresSuccess, Action<string, string> EventRetrieveScoresFailed)
	{
		m_bIsPersonalWindow = bIsPersonalWindow;
		m_bIsSocial = bIsSocial;
		m_tUsersIdArray = tUsersIdArray;
		m_strLeaderboardID = strLeaderboardID;
		this.EvRetrieveScoresFailed = EventRetrieveScoresFailed;
		this.EvRetrieveScoresSuccess = EventRetrieveScoresSuccess;
	}

	/// <summary>
	/// This overload leaves IsSocial and IsPersonalWindow at their default of false.
	/// </summary>
	public RetrieveUsersScoresData(string[] tUsersIdArray, string strLeaderboardID, Action<string, List<IDGameCenterUserData>> EventRetrieveScoresSuccess, Action<string, string> EventRetrieveScoresFailed)
	{
		m_tUsersIdArray = tUsersIdArray;
		m_strLeaderboardID = strLeaderboardID;
		this.EvRetrieveScoresFailed = EventRetrieveScoresFailed;
		this.EvRetrieveScoresSuccess = EventRetrieveScoresSuccess;
	}

	public string[] UsersIdArray { get { return m_tUsersIdArray; } }
	public string LeaderboardID { get { return m_strLeaderboardID; } }
	public bool IsSocial { get { return m_bIsSocial; } }
	public bool IsPersonalWindow { get { return m_bIsPersonalWindow; } }

	public void Success(string strLeaderboardID, List<IDGameCenterUserData> vScores)
	{
		if (EvRetrieveScoresSuccess != null)
		{
			EvRetrieveScoresSuccess(strLeaderboardID, vScores);
		}
	}

	public void Failed(string strError)
	{
		if (EvRetrieveScoresFailed != null)
		{
			// Reports the stored leaderboard ID, while Success passes on whatever ID it is given.
			EvRetrieveScoresFailed(m_strLeaderboardID, strError);
		}
	}

	public void RemoveDelegates(Action<string, List<IDGameCenterUserData>> EventRetrieveScoresSuccess, Action<string, string> EventRetrieveScoresFailed)
	{
		// Each callback is cleared only if it equals the delegate passed in; a mismatch leaves it
		// attached.
		if (this.EvRetrieveScoresSuccess == EventRetrieveScoresSuccess)
		{
			this.EvRetrieveScoresSuccess = null;
		}

		if (this.EvRetrieveScoresFailed == EventRetrieveScoresFailed)
		{
			this.EvRetrieveScoresFailed = null;
		}
	}

	/// <summary>
	/// True once both callbacks are cleared, after which the request reports nothing.
	/// </summary>
	public bool CanBeRemoved { get { return (EvRetrieveScoresSuccess == null && EvRetrieveScoresFailed == null); } }
}
