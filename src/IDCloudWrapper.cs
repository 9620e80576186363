/*
 * Static facade that forwards every cloud property and call to IDCloudWrapperAndroid. Callers such
 * as IDCloudManager depend only on this class. It holds no state of its own: the enabled and
 * available flags are stored by IDCloudWrapperAndroid. Its Log calls are compiled out unless
 * DEBUG_CLOUD is defined.
 */
using UnityEngine;
using System.Diagnostics;
using System.Collections.Generic;

public class IDCloudWrapper
{
	public static bool HasDataForCloud
	{
		get
		{
			return IDCloudWrapperAndroid.HasDataForCloud;
		}
	}
	
	/// <summary>
	/// IDCloudManager checks this before calling ConsumeCloudData, and does nothing while it is
	/// false.
	/// </summary>
	public static	bool	HasDataFromCloud
	{
		get
		{
			return IDCloudWrapperAndroid.HasDataFromCloud;
		}
	}
	
	/// <summary>
	/// Toggled by EnableCloud and DisableCloud; SendDataToCloud requires both this flag and
	/// CloudAvailable to be true.
	/// </summary>
	public static	bool	CloudEnabled
	{
		get
		{
			return IDCloudWrapperAndroid.CloudEnabled;
		}
		set
		{
			IDCloudWrapperAndroid.CloudEnabled = value;
		}
	}
	
	/// <summary>
	/// The Android manager sets this from login state: true after authentication and false after
	/// logout.
	/// </summary>
	public static	bool	CloudAvailable
	{
		get
		{
			return IDCloudWrapperAndroid.CloudAvailable;
		}
		set
		{
			IDCloudWrapperAndroid.CloudAvailable = value;
		}
	}
	
	public static	void Init()
	{
		IDCloudWrapperAndroid.Init();
	}
	
	public static void Save()
	{
		IDCloudWrapperAndroid.Save();
	}
	
	public static void Load()
	{
		IDCloudWrapperAndroid.Load();
	}
	
	public static bool HasKeyForCloud(string strKey)
	{
		return IDCloudWrapperAndroid.HasKeyForCloud(strKey);
	}
	
	public static void SetIntForCloud(string strKey, int nVal)
	{
		IDCloudWrapperAndroid.SetIntForCloud(strKey, nVal);
	}
	
	public static int GetIntForCloud(string strKey, int nDefaultVal = 0)
	{
		return IDCloudWrapperAndroid.GetIntForCloud(strKey, nDefaultVal);
	}
	
	public static void SetFloatForCloud (string strKey, float fVal)
	{
		IDCloudWrapperAndroid.SetFloatForCloud(strKey, fVal);
	}
	
	/// <summary>
	/// Unlike its siblings it lacks the ForCloud suffix, yet it forwards to GetFloatForCloud.
	/// </summary>
	public static float GetFloat(string strKey, float fDefaultVal = 0f)
	{
		return IDCloudWrapperAndroid.GetFloatForCloud(strKey, fDefaultVal);
	}
	
	public static void SetStringForCloud (string strKey, string strVal)
	{
		IDCloudWrapperAndroid.SetStringForCloud(strKey, strVal);
	}
	
	public static string GetStringForCloud (string strKey, string strDefaultVal)
	{
		return IDCloudWrapperAndroid.GetStringForCloud(strKey, strDefaultVal);
	}
	
	public static void RemoveKeyForCloud (string strKey)
	{
		IDCloudWrapperAndroid.RemoveKeyForCloud(strKey);
	}
	
	/// <summary>
	/// Hands out downloaded data as a key-to-object map, and the manager casts each value to
	/// string.
	/// </summary>
	public static	void	ConsumeCloudData(out Dictionary<string, object> vData)
	{
		IDCloudWrapperAndroid.ConsumeCloudData(out vData);
	}
	
	public static	void	ClearCloud()
	{
		IDCloudWrapperAndroid.ClearCloud();
	}
	
	public static	void	ClearDownloadedCloudData()
	{
		IDCloudWrapperAndroid.ClearDownloadedCloudData();
	}
	
	public static	void	PrintKeysForCloud() 
	{
		IDCloudWrapperAndroid.PrintKeysForCloud();
	}
	
	[Conditional("DEBUG_CLOUD")]
	public static void Log(string strLog)
	{
		UnityEngine.Debug.Log(strLog);
	}
}
