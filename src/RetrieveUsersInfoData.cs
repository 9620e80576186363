/*
 * Queue entry for the wrapper's user-data FIFO: it keeps the user ID array that the wrapper sends
 * to the binding and the caller's callbacks. Success and Failed forward to a callback only when it
 * is set, so a null callback drops that outcome.
 */
using System.Collections.Generic;
using System;

public class RetrieveUsersInfoData
{
    private string[] m_tUsersIdArray = null;
    private Action<string> EvRetrieveUsersDataFailed = null;
    private Action<List<IDGameCenterUserData>> EvRetrieveUsersDataSuccess = null;
    //----------------
    public RetrieveUsersInfoData(string[] tUsersIdArray, Action<List<IDGameCenterUserData>> EventRetrieveUsersInfoSuccess, Action<string> EventRetrieveUsersInfoFailed)
    {
        // The array reference is stored as given, and the wrapper later passes this same array to
        // the binding when the entry reaches the queue head.
        m_tUsersIdArray = tUsersIdArray;
        this.EvRetrieveUsersDataFailed = EventRetrieveUsersInfoFailed;
        this.EvRetrieveUsersDataSuccess = EventRetrieveUsersInfoSuccess;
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
            return EvRetrieveUsersDataFailed;
        }
    }
    //----------------
    public Action<List<IDGameCenterUserData>> EventRetrieveUsersDataSuccess
    {
        get
        {
            return EvRetrieveUsersDataSuccess;
        }
    }
    //----------------
    public void Success(List<IDGameCenterUserData> vUsers)
    {
        if (EvRetrieveUsersDataSuccess != null)
        {
            EvRetrieveUsersDataSuccess(vUsers);
        }
    }
    //----------------
    public void Failed(string strError)
    {
        if (EvRetrieveUsersDataFailed != null)
        {
            EvRetrieveUsersDataFailed(strError);
        }
    }
    //----------------
    public void RemoveDelegates(Action<List<IDGameCenterUserData>> EventRetrieveUsersInfoSuccess, Action<string> EventRetrieveUsersInfoFailed)
    {
        // The callbacks are cleared independently, each only when it equals the passed delegate,
        // so CanBeRemoved becomes true only after both are detached or were null.
        if (EvRetrieveUsersDataSuccess == EventRetrieveUsersInfoSuccess)
        {
            EvRetrieveUsersDataSuccess = null;
        }

        if (EvRetrieveUsersDataFailed == EventRetrieveUsersInfoFailed)
        {
            EvRetrieveUsersDataFailed = null;
        }
    }
    //----------------
    public bool CanBeRemoved
    {
        get
        {
            return ((EvRetrieveUsersDataSuccess == null) && (EvRetrieveUsersDataFailed == null));
        }
    }
}
