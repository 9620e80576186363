/*
 * Keeps a static store of string values that Save encodes as JSON and writes as a Google Play
 * Games snapshot named CloudData, and holds the text of a loaded snapshot until ConsumeCloudData
 * decodes it. Callers fill the store with the Set methods, then call Save; Load, also started by
 * enabling the cloud, fetches the snapshot. The busy flags let Save and Load start only while
 * neither is in flight, and the GPGManager callbacks clear them. A checksum of the last saved or
 * loaded bytes lets Save skip uploads identical to what the cloud holds.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Prime31;

public class IDCloudWrapperAndroid
{
    /// <summary>
    /// Set just before a request starts and cleared by its success or failure callback; while
    /// either is true, Save and Load return without doing anything.
    /// </summary>
    static bool m_bIsSendingData = false;
    static bool m_bIsLoadingData = false;

    static bool m_bCloudEnabled = false;
    static bool m_bCloudAvailable = false;

    /// <summary>
    /// Outgoing values, all kept as text; numbers are converted with ToString on set and parsed on
    /// get.
    /// </summary>
    static Dictionary<string, string> m_vDataForCloud = new Dictionary<string, string>();
    /// <summary>
    /// Text of the last loaded snapshot; non-empty only between a successful load and
    /// ConsumeCloudData.
    /// </summary>
    static string m_strDataFromCloud = string.Empty;

    /// <summary>
    /// Checksum of the bytes the cloud is known to hold, set after a successful save or load.
    /// </summary>
    static byte[] m_tCurrentCRC = null;
    /// <summary>
    /// Checksum of the bytes currently being saved, promoted to m_tCurrentCRC only when the save
    /// succeeds.
    /// </summary>
    static byte[] m_tSendingDataCRC = null;

    /// <summary>
    /// Runs once before the class is first used, so the enabled flag is read and the snapshot
    /// events are subscribed for the rest of the app's life.
    /// </summary>
    static IDCloudWrapperAndroid()
    {
        m_bCloudEnabled = PlayerPrefs.GetInt("iCloudEnabled", 0) == 1 ? true : false;

        GPGManager.saveSnapshotSucceededEvent += EvSendingSnapshotSuccess;
        GPGManager.saveSnapshotFailedEvent += EvSendingSnapshotFaild;
        GPGManager.loadSnapshotSucceededEvent += EvLoadingSnapshotSuccess;
        GPGManager.loadSnapshotFailedEvent += EvLoadingSnapshotFaild;
    }

    //--------------------------------------------------------
    public static bool HasDataForCloud { get { return m_vDataForCloud.Count > 0; } }
    public static bool HasDataFromCloud { get { return !string.IsNullOrEmpty(m_strDataFromCloud); } }

    //--------------------------------------------------------
    #region Public properties.

    //--------------------------------------------------------
    public static bool CloudEnabled
    {
        get { return m_bCloudEnabled; }
        set
        {
            // Enabling persists the flag and starts a Load right away; Load itself returns if the
            // cloud is unavailable or busy.
            m_bCloudEnabled = value;
            if (value)
            {
                PlayerPrefs.SetInt("iCloudEnabled", 1);
                Load();
            }
            else
                PlayerPrefs.SetInt("iCloudEnabled", 0);
        }
    }

    //--------------------------------------------------------
    public static bool CloudAvailable
    {
        // Both the flag and a signed-in Play Games session are needed, so after sign-out Save and
        // Load do nothing even with the flag set.
        get { return (m_bCloudAvailable && PlayGameServices.isSignedIn()); }
        set { m_bCloudAvailable = value; }
    }

    #endregion

    //--------------------------------------------------------
    #region Public methods.

    //--------------------------------------------------------
    public static void Init()
    {    
    }

    //--------------------------------------------------------
    public static void Save()
    {
        // An empty store is never saved, and no save starts while a load or another save is
        // pending.
        if (CloudEnabled && CloudAvailable && !m_bIsSendingData && !m_bIsLoadingData && m_vDataForCloud.Count != 0)
        {
            string json = Json.encode(m_vDataForCloud);
            // UTF-16 bytes via Encoding.Unicode; the load callback decodes with the same encoding,
            // so the two must stay matched.
            byte[] tMessage = System.Text.Encoding.Unicode.GetBytes(json);

            m_tSendingDataCRC = IDUtils.UtilFile.GetCRC(tMessage);
            // When the new bytes match what the cloud holds, no request is sent and the busy flag
            // stays clear.
            if (!IDUtils.UtilFile.CompareCRC(m_tSendingDataCRC, m_tCurrentCRC))
            {
                m_bIsSendingData = true;
                // On conflict the snapshot with the longest played time is kept.
                PlayGameServices.saveSnapshot("CloudData", true, tMessage, "CloudData", GPGSnapshotConflictPolicy.LONGEST_PLAYED_TIME);
            }
            else
                IDebug.log("[IDCloudWrapperAndroid] CRC is equal. We dont need to save the information");
        }
    }

    //--------------------------------------------------------
    public static void Load()
    {
        if (CloudEnabled && CloudAvailable && !m_bIsSendingData && !m_bIsLoadingData)
        {
            // Set before the call so that a thrown exception, routed to the failure handler,
            // clears it again and a later Load can retry.
            m_bIsLoadingData = true;
            try
            {
                IDebug.log("IDCloudWrapperAndroid -> Load -> Inicio de la carga");
                PlayGameServices.loadSnapshot("CloudData");
            }
            catch (Exception ex)
            {
                EvLoadingSnapshotFaild(ex.Message);
            }
        }
    }
    #endregion

    //--------------------------------------------------------
    #region Public cloud save/load methods.

    //--------------------------------------------------------
    public static bool HasKeyForCloud(string strKey)
    {
        return m_vDataForCloud.ContainsKey(strKey);
    }

    //--------------------------------------------------------
    public static void SetIntForCloud(string strKey, int nVal)
    {
        // Adds or overwrites the key; the same pattern is used by the float and string setters.
        if (m_vDataForCloud.ContainsKey(strKey))
            m_vDataForCloud[strKey] = nVal.ToString();
        else
            m_vDataForCloud.Add(strKey, nVal.ToString());
    }

    //--------------------------------------------------------
    public static int GetIntForCloud(string strKey, int nDefaultVal = 0)
    {
        if (m_vDataForCloud.ContainsKey(strKey))
        {
            int nVal;
            // Returns the default both for a missing key and for stored text that does not parse,
            // such as "abc".
            if (int.TryParse(m_vDataForCloud[strKey], out nVal))
                return nVal;
            else
                return nDefaultVal;
        }
        else
            return nDefaultVal;
    }

    //--------------------------------------------------------
    public static void SetFloatForCloud(string strKey, float fVal)
    {
        if (m_vDataForCloud.ContainsKey(strKey))
            m_vDataForCloud[strKey] = fVal.ToString();
        else
            m_vDataForCloud.Add(strKey, fVal.ToString());
    }

    //--------------------------------------------------------
    public static float GetFloatForCloud(string strKey, float fDefaultVal = 0)
    {
        if (m_vDataForCloud.ContainsKey(strKey))
        {
            float fVal;
            if (float.TryParse(m_vDataForCloud[strKey], out fVal))
                return fVal;
            else
                return fDefaultVal;
        }
        else
            return fDefaultVal;
    }

    //--------------------------------------------------------
    public static void SetStringForCloud(string strKey, string strVal)
    {
        if (m_vDataForCloud.ContainsKey(strKey))
            m_vDataForCloud[strKey] = strVal;
        else
            m_vDataForCloud.Add(strKey, strVal);
    }

    //--------------------------------------------------------
    public static string GetStringForCloud(string strKey, string strDefaultVal)
    {
        if (m_vDataForCloud.ContainsKey(strKey))
            return m_vDataForCloud[strKey];
        else
            return strDefaultVal;
    }

    //--------------------------------------------------------
    public static void RemoveKeyForCloud(string strKey)
    {
        if (m_vDataForCloud.ContainsKey(strKey))
            m_vDataForCloud.Remove(strKey);
    }

    //--------------------------------------------------------
    public static void ConsumeCloudData(out Dictionary<string, object> vData)
    {
        // vData stays null when nothing is loaded or decoding throws; the text is cleared either
        // way, so a download is handed out at most once.
        vData = null;

        if (!string.IsNullOrEmpty(m_strDataFromCloud))
        {
            try
            {
                vData = Json.decode<Dictionary<string, object>>(m_strDataFromCloud);
            }
            catch (Exception ex)
            {
                Debug.LogError("IDCloudWrapperAndroid -> ConsumeCloudData FAILED -> " + ex.Message);
            }
            m_strDataFromCloud = string.Empty;
        }
    }

    //--------------------------------------------------------
    public static void ClearCloud()
    {
        // Only the local outgoing store is emptied; nothing is sent to the cloud.
        m_vDataForCloud.Clear();
    }

    //--------------------------------------------------------
    public static void ClearDownloadedCloudData()
    {
        m_vDataForCloud.Clear();
        m_strDataFromCloud = string.Empty;
        // Clearing the loading flag lets a new Load start even if no callback arrived; a late
        // callback is then ignored by the check in EvLoadingSnapshotSuccess.
        m_bIsLoadingData = false;
    }

    //--------------------------------------------------------
    public static void PrintKeysForCloud()
    {
        Dictionary<string, string>.Enumerator kLoop = m_vDataForCloud.GetEnumerator();

        while (kLoop.MoveNext())
            IDebug.log("Key: " + kLoop.Current.Key + " Value: " + kLoop.Current.Value);
    }

    #endregion

    //--------------------------------------------------------
    #region Google play callbacks methods.

    //--------------------------------------------------------
    static void EvSendingSnapshotSuccess()
    {
        IDebug.log("EvSendingSnapshotSuccess");
        m_bIsSendingData = false;
        // The bytes just saved become the baseline, so saving the same store again is skipped.
        m_tCurrentCRC = m_tSendingDataCRC;
        m_tSendingDataCRC = null;
    }

    //--------------------------------------------------------
    static void EvSendingSnapshotFaild(string strError)
    {
        IDebug.warn("EvSendingSnapshotFaild");
        // The baseline is left unchanged, so the next Save with the same data tries again.
        m_bIsSendingData = false;
    }

    //--------------------------------------------------------
    static void EvLoadingSnapshotSuccess(GPGSnapshot cSnapshot)
    {
        IDebug.log("EvLoadingSnapshotSuccess");

        // A result is kept only while a load is pending and the snapshot has data; the flag is
        // cleared in every case.
        if (m_bIsLoadingData && cSnapshot.hasDataAvailable)
        {
            // The loaded bytes are what the cloud holds now, so their checksum becomes the baseline.
            m_tCurrentCRC = IDUtils.UtilFile.GetCRC(cSnapshot.snapshotData);
            
            m_strDataFromCloud = System.Text.Encoding.Unicode.GetString(cSnapshot.snapshotData);
            IDebug.log("[IDCloudWrapperAndroid] EvLoadingSnapshotSuccess. Data: " + m_strDataFromCloud);
        }

        m_bIsLoadingData = false;
    }

    //--------------------------------------------------------
    static void EvLoadingSnapshotFaild(string strError)
    {
        IDebug.log("EvLoadingSnapshotFaild");
        m_bIsLoadingData = false;
    }

    #endregion
}
