/*
 * Queue entry for one avatar request: the player ID and the large-avatar flag are set in the
 * constructor and afterwards only read through getters.
 */
using UnityEngine;

public class RetrieveAvatarData
{
    private string m_strPlayerID = string.Empty;
    private bool m_bLoadLargeAvatar = false;
    //----------------
    public RetrieveAvatarData(string strPlayerID, bool bLoadLargeAvatar)
    {
        m_bLoadLargeAvatar = bLoadLargeAvatar;
        m_strPlayerID = strPlayerID;
    }
    //----------------
    public bool LoadLargeAvatar
    {
        get
        {
            return m_bLoadLargeAvatar;
        }
    }
    //----------------
    public string PlayerID
    {
        get
        {
            return m_strPlayerID;
        }
    }
}
