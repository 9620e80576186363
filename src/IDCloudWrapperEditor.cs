/*
 * Offers the same static cloud API as the Android wrapper but sends and loads a JSON string
 * through IDCloudEditorBinding, whose events clear the busy flags. It differs from the Android
 * wrapper in that availability is always true, enabling does not start a load, no checksum skips
 * repeated saves, and ClearCloud uploads the emptied store at once. Callers fill the store with
 * the Set methods, call Save or Load, and read a download through ConsumeCloudData.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Prime31;

public class IDCloudWrapperEditor
{
    /// <summary>
    /// While either flag is set, Save and Load return without doing anything; the binding's success
    /// and failure events clear them.
    /// </summary>
    static bool m_bIsSendingData = false;
    static bool m_bIsLoadingData = false;

    static bool m_bCloudEnabled = false;
    static bool m_bCloudAvailable = false;

    static Dictionary<string, string> m_vDataForCloud = new Dictionary<string,string>();
    static string m_strDataFromCloud = string.Empty;

    //--------------------------------------------------------
    static IDCloudWrapperEditor()
    {
        // Set here once and never changed, since the CloudAvailable setter ignores its value.
        m_bCloudAvailable = true;
        m_bCloudEnabled = PlayerPrefs.GetInt("iCloudEnabled", 0) == 1 ? true : false;

        IDCloudEditorBinding.EventSendingToCloudSuccess += EvSendingToCloudSuccess;
        IDCloudEditorBinding.EventSendingToCloudFailed += EvSendingToCloudFailed;
        IDCloudEditorBinding.EventLoadingFromCloudSuccess += EvLoadingFromCloudSuccess;
        IDCloudEditorBinding.EventLoadingFromCloudFailed += EvLoadingFromCloudFailed;
    }

    //--------------------------------------------------------
    public static bool HasDataForCloud { get { return m_vDataForCloud.Count > 0; } }
    /// <summary>
    /// True only between a successful load with non-empty text and ConsumeCloudData.
    /// </summary>
    public static bool HasDataFromCloud { get { return !string.IsNullOrEmpty(m_strDataFromCloud); } }

    //--------------------------------------------------------
    #region Public properties.

    //--------------------------------------------------------
    public static bool CloudEnabled
    {
        get { return m_bCloudEnabled; }
        set 
        { 
            // Only the preference is updated; unlike the Android wrapper, no load is started here.
            m_bCloudEnabled = value;
            if (value)
                PlayerPrefs.SetInt("iCloudEnabled", 1);
            else
                PlayerPrefs.SetInt("iCloudEnabled", 0);
        }
    }

    //--------------------------------------------------------
    public static bool CloudAvailable
    {
        get { return m_bCloudAvailable; }
        // Ignores the assigned value, so CloudAvailable is always true.
        set { }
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
        // An empty store is not sent, and no send starts while a load or another send is pending.
        if (CloudEnabled && CloudAvailable && !m_bIsSendingData && !m_bIsLoadingData && m_vDataForCloud.Count != 0)
        {
            // Marked busy before sending so a second Save cannot start until a send callback
            // arrives.
            m_bIsSendingData = true; 
            string json = Json.encode(m_vDataForCloud);
            IDCloudEditorBinding.SendToCloud(json);
        }
    }

    //--------------------------------------------------------
    public static void Load()
    {
        // The flag is set before calling the binding so the callback can tell a requested load
        // from an unrequested one.
        if (CloudEnabled && CloudAvailable && !m_bIsSendingData && !m_bIsLoadingData)
        {
            m_bIsLoadingData = true;
            IDCloudEditorBinding.LoadFromCloud();
        }
    }
    #endregion

    //--------------------------------------------------------
    #region Public cloud save/load methods.

    //--------------------------------------------------------
    public static bool HasKeyForCloud( string strKey )
    {
        return m_vDataForCloud.ContainsKey(strKey);
    }

    //--------------------------------------------------------
    public static void SetIntForCloud( string strKey, int nVal )
    {
        // Adds or overwrites the key; the float and string setters follow the same pattern.
        if (m_vDataForCloud.ContainsKey(strKey))
            m_vDataForCloud[strKey] = nVal.ToString();
        else
            m_vDataForCloud.Add( strKey, nVal.ToString() );
    }

    //--------------------------------------------------------
    public static int GetIntForCloud( string strKey, int nDefaultVal = 0 )
    {
        if (m_vDataForCloud.ContainsKey(strKey))
        {
            int nVal;
            // Returns the default for a missing key and for stored text that fails to parse.
            if (int.TryParse(m_vDataForCloud[strKey], out nVal))
                return nVal;
            else
                return nDefaultVal;
        }
        else
            return nDefaultVal;
    }

    //--------------------------------------------------------
    public static void SetFloatForCloud( string strKey, float fVal )
    {
        if (m_vDataForCloud.ContainsKey(strKey))
            m_vDataForCloud[strKey] = fVal.ToString();
        else
            m_vDataForCloud.Add(strKey, fVal.ToString() );
    }

    //--------------------------------------------------------
    public static float GetFloatForCloud( string strKey, float fDefaultVal = 0 )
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
    public static void SetStringForCloud( string strKey, string strVal )
    {
        if (m_vDataForCloud.ContainsKey(strKey))
            m_vDataForCloud[strKey] = strVal;
        else
            m_vDataForCloud.Add( strKey, strVal );
    }

    //--------------------------------------------------------
    public static string GetStringForCloud( string strKey, string strDefaultVal )
    {
        if (m_vDataForCloud.ContainsKey(strKey))
            return m_vDataForCloud[strKey];
        else
            return strDefaultVal;
    }

    //--------------------------------------------------------
    public static void RemoveKeyForCloud( string strKey )
    {
        if (m_vDataForCloud.ContainsKey(strKey))
            m_vDataForCloud.Remove( strKey );
    }

    //--------------------------------------------------------
    public static void ConsumeCloudData(out Dictionary<string, object> vData)
    {
        // vData stays null when nothing is loaded or decoding throws; the text is cleared either
        // way, so one download is consumed at most once.
        vData = null;

        if (!string.IsNullOrEmpty(m_strDataFromCloud))
        {
            try
            {
                vData = Json.decode<Dictionary<string, object>>(m_strDataFromCloud);
            }
            catch (Exception ex)
            {
                Debug.LogError("IDCloudWrapperEditor -> ConsumeCloudData FAILED -> " + ex.Message);
            }
            m_strDataFromCloud = string.Empty;
        }
    }

    //--------------------------------------------------------
    public static void ClearCloud()
    {
        // Unlike Save, this skips the enabled, available and busy checks and always sends the
        // encoded empty store, then blocks Save and Load until a send callback clears the flag.
        m_vDataForCloud.Clear();
        m_bIsSendingData = true;
        IDCloudEditorBinding.SendToCloud(Json.encode(m_vDataForCloud));
    }

    //--------------------------------------------------------
    public static void PrintKeysForCloud()
    {
        Dictionary<string, string>.Enumerator kLoop = m_vDataForCloud.GetEnumerator();

        while ( kLoop.MoveNext() )
            IDebug.log("Key: " + kLoop.Current.Key + " Value: " + kLoop.Current.Value);
    }

    #endregion

    //--------------------------------------------------------
    #region Editor cloud callbacks methods.

    //--------------------------------------------------------
    static void EvSendingToCloudSuccess()
    {
        m_bIsSendingData = false;
    }

    //--------------------------------------------------------
    static void EvSendingToCloudFailed(string strError)
    {
        m_bIsSendingData = false;
    }

    //--------------------------------------------------------
    static void EvLoadingFromCloudSuccess(string strJSon)
    {
        // Text is kept only while a load is pending and the result is non-empty; the flag is
        // cleared regardless.
        if (m_bIsLoadingData && !string.IsNullOrEmpty(strJSon))
        {
            m_strDataFromCloud = strJSon;
            IDebug.log("IDCloudWrapperEditor -> EvLoadingFromCloudSuccess FAILED -> " + m_strDataFromCloud);
        }

        m_bIsLoadingData = false;
    }

    //--------------------------------------------------------
    static void EvLoadingFromCloudFailed(string strError)
    {
        m_bIsLoadingData = false;
    }
    #endregion

    //--------------------------------------------------------
    public static void ClearDownloadedCloudData()
    {
        // Leaves the outgoing store untouched; clearing the flag lets a new Load start, and a late
        // result is then discarded by the check in EvLoadingFromCloudSuccess.
        m_bIsLoadingData = false;
        m_strDataFromCloud = string.Empty;
    }
    //--------------
}
