/*
 * Posts a string to a path under a fixed server URL, together with a salted SHA-1 of that string,
 * and reports the outcome to an optional callback. Each SendData call creates its own GameObject,
 * which survives scene loads and destroys itself when done. When the device is offline, the
 * request is written instead to a ring of 100 secure prefs slots, netcache000 to netcache099.
 * ResendCachedData later drains that ring and sends each entry again.
 */
using UnityEngine;
using System.Collections;
using Prime31;

using System;
using System.Collections.Generic;

public class NetTransporter : MonoBehaviour
{
    public string _Destination;
    public string _Data;
    public string _ID;
    public string _Hash;
    Action<bool, string> _onComplete;

    static string server_url = "http://game-server.example/";

    void Awake()
    {
        // dont destroy so it persists across the Application.LoadLevel calls
        GameObject.DontDestroyOnLoad(gameObject);
    }

    public static void ResendCachedData()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
            return;

        List<string> requestLog = new List<string>();
        // Scans all 100 slots rather than following cache_index, because the ring may have
        // wrapped.
        for (int i = 0; i != 100; ++i)
        {
            string id = "netcache" + i.ToString("000");
            if (PlayerPrefsWrapper.HasKeySecure(id))
            {
                requestLog.Add(PlayerPrefsWrapper.GetStringSecure(id));
                // Slots are cleared before sending, so a replay that fails at the server is not
                // cached again; only the offline path in Send writes to the cache.
                PlayerPrefsWrapper.DeleteKeySecure(id);
            }
        }

        if (requestLog.Count > 0)
        {
            for (int i = 0; i != requestLog.Count; ++i)
            {
                Dictionary<string, string> json = null;

                try
                {
                    // An entry that fails to decode is skipped.
                    json = Json.decode<Dictionary<string, string>>(requestLog[i]);
                }
                catch (Exception) { }

                // Replays pass no callback, so their results are not reported.
                if (json != null)
                    NetTransporter.SendData(json["dest"], json["data"], null);
            }
        }
    }
    
    public static NetTransporter SendData(string Destination, string Data, Action<bool, string> onCompleteCallback)
    {
        string _ID = Guid.NewGuid().ToString();
        GameObject handler = new GameObject("Transporter " + _ID);
        NetTransporter _Transporter = handler.AddComponent<NetTransporter>();

        _Transporter._Destination = Destination;
        _Transporter._ID = _ID;

        _Transporter._Data = Data;
        _Transporter._onComplete = onCompleteCallback;

        _Transporter.Send();
        return _Transporter;
    }   

    public void Send()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            int index = PlayerPrefsWrapper.GetIntSecure("cache_index", 0);
            // The index is advanced before writing: with cache_index at 99, the next entry goes to
            // netcache000 and overwrites whatever was there.
            index = (index + 1) % 100;

            Dictionary<string, string> request = new Dictionary<string, string>();
            request.Add("dest", _Destination);
            request.Add("data", _Data);
                                            
            string id = "netcache" + index.ToString("000");
            PlayerPrefsWrapper.SetStringSecure(id, Json.encode(request));
            PlayerPrefsWrapper.SetIntSecure("cache_index", index);

            // The callback still fires, with false, so callers learn the request was cached rather
            // than sent.
            if (_onComplete != null)
                _onComplete(false, "InternetReachability = NotReachable");

            Terminate();
            return;
        }
        // Started by name, so this string must match the coroutine's method name.
        StartCoroutine("_Send");
    }

    void Terminate()
    {
        Destroy(gameObject);
    }

    IEnumerator _Send()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.01f, 0.05f));

        string URL = server_url + _Destination;
        WWWForm form = new WWWForm();
        form.AddField("data", _Data);
        // The server receives the data and its salted hash as the form fields data and hash.
        form.AddField("hash", SHA1.Hash(_Data));

        WWW www = new WWW(URL, form);
        yield return www;

        if (_onComplete != null)
        {
            if (!String.IsNullOrEmpty(www.error))
                _onComplete(false, "www.error = " + www.error);
            else
                _onComplete(true, www.text);
        }

        Terminate();
    }
}
