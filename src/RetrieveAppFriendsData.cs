/// <summary>
/// Holds the state of one app-friends lookup. Start sets the busy flag and stores the leaderboard
/// ID, and Success and Failed both reset them to false and empty. The wrapper reads
/// IsRetrievingAppFriends to reject overlapping lookups and LeaderboardID to carry on the chain.
/// </summary>
public class RetrieveAppFriendsData
{
    private bool m_bRetrievingAppFriends = false;
    private string m_strLeaderboardID = string.Empty;

    public RetrieveAppFriendsData()
    {

    }
    //----------------
    public bool IsRetrievingAppFriends
    {
        get
        {
            return m_bRetrievingAppFriends;
        }
    }
    //----------------
    public string LeaderboardID
    {
        get
        {
            return m_strLeaderboardID;
        }
    }
    //----------------
    public void Start(string strLeaderboardID)
    {
        m_bRetrievingAppFriends = true;
        m_strLeaderboardID = strLeaderboardID;
    }
    //----------------
    public void Success()
    {
        m_bRetrievingAppFriends = false;
        m_strLeaderboardID = string.Empty;
    }
    //----------------
    public void Failed()
    {
        m_bRetrievingAppFriends = false;
        m_strLeaderboardID = string.Empty;
    }
}
