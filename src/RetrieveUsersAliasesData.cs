/*
 * Queue entry that pairs an array of user IDs with optional success and failure callbacks. Success
 * and Failed call the matching callback only when it is set, RemoveDelegates lets a caller detach
 * its own callbacks, and CanBeRemoved reports when neither callback remains.
 */
using System.Collections.Generic;
using System;

public class RetrieveUsersAliasesData
{
    private string[] m_tUsersIdArray = null;
    private Action<string> EvRetrieveUsersAliasesFailed = null;
    private Action<List<IDGameCenterUserData>> EvRetrieveUsersAliasesSuccess = null;
    //----------------
    public RetrieveUsersAliasesData(string[] tUsersIdArray, Action<List<IDGameCenterUserData>> EventRetrieveUsersAliasesSuccess, Action<string> EventRetrieveUsersAliasesFailed)
    {
        // The array reference is stored as given, not copied, so later changes by the caller show
        // through UsersIdArray.
        m_tUsersIdArray = tUsersIdArray;
        this.EvRetrieveUsersAliasesFailed = EventRetrieveUsersAliasesFailed;
        this.EvRetrieveUsersAliasesSuccess = EventRetrieveUsersAliasesSuccess;
    }
    //----------------
    public string[] UsersIdArray
    {
        get
        {
            return m_tUsersIdArray;
        }
    }
    //----------------
    public Action<string> EventRetrieveUsersDataFailed
    {
        get
        {
            return EvRetrieveUsersAliasesFailed;
        }
    }
    //----------------
    public Action<List<IDGameCenterUserData>> EventRetrieveUsersDataSuccess
    {
        get
        {
            return EvRetrieveUsersAliasesSuccess;
        }
    }
    //----------------
    public void Success(List<IDGameCenterUserData> vAliases)
    {
        if (EvRetrieveUsersAliasesSuccess != null)
        {
            EvRetrieveUsersAliasesSuccess(vAliases);
        }
    }
    //----------------
    public void Failed(string strError)
    {
        if (EvRetrieveUsersAliasesFailed != null)
        {
            EvRetrieveUsersAliasesFailed(strError);
        }
    }
    //----------------
    /// <summary>
    /// Usuwa odwołania do zdarzeń.
    /// </summary>
    public void RemoveDelegates(Action<List<IDGameCenterUserData>> EventRetrieveUsersAliasesSuccess, Action<string> EventRetrieveUsersAliasesFailed)
    {
        // Each callback is cleared only if it equals the given delegate, so passing another
        // caller's delegates leaves these ones in place.
        if (EvRetrieveUsersAliasesSuccess == EventRetrieveUsersAliasesSuccess)
        {
            EvRetrieveUsersAliasesSuccess = null;
        }

        if (EvRetrieveUsersAliasesFailed == EventRetrieveUsersAliasesFailed)
        {
            EvRetrieveUsersAliasesFailed = null;
        }
    }
    //----------------
    public bool CanBeRemoved
    {
        get
        {
            // True only when both callbacks are null, e.g. after RemoveDelegates matched both or
            // when both were null from the start.
            return ((EvRetrieveUsersAliasesSuccess == null) && (EvRetrieveUsersAliasesFailed == null));
        }
    }
}
