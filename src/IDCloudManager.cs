/*
 * Keeps a fixed set of PlayerPrefs keys in step with cloud storage through IDCloudWrapper. m_vKeys
 * maps each synced key to a type, and that type picks the plain or secure PlayerPrefsWrapper
 * accessors used for it. Incoming cloud data is merged key by key, and a cloud value replaces the
 * local one only when it is greater. SendDataToCloud first merges any pending downloaded data,
 * then pushes every local key that exists and calls Save. It runs on pause and on quit, but only
 * when the cloud is both enabled and available.
 */
using UnityEngine;
using System.Collections.Generic;

public class IDCloudManager : TSingleton<IDCloudManager>
{
	protected enum EKeyType
	{
		/// <summary>
		/// No switch below handles DEPRECATED, so a key mapped to it is neither applied from nor
		/// sent to the cloud.
		/// </summary>
		DEPRECATED,
		INT,
		SECURE_INT,
		FLOAT,
		SECURE_FLOAT,
	};

	/// <summary>
	/// Built in the constructor. Keys received that are missing here are logged and ignored, and
	/// only listed keys are ever sent.
	/// </summary>
	protected	Dictionary<string, EKeyType> 	m_vKeys;

	public	static event System.Action		EventCloudEnabled;
	public	static event System.Action		EventIAPFromCloud;

	public	IDCloudManager() : base()
	{
		m_vKeys = new Dictionary<string, EKeyType>();
		m_vKeys.Add("PlayedTime", EKeyType.FLOAT);
		// The only secure int key; when a cloud value raises it, HandleIntSecure also fires
		// EventIAPFromCloud.
		m_vKeys.Add("IAP_SecondStageUnlocked", EKeyType.SECURE_INT);
		m_vKeys.Add("CrystalsEnabled", EKeyType.INT);
		m_vKeys.Add("MoonwalkEnabled", EKeyType.INT);
	}

	protected override void Awake()
	{
		base.Awake();
		
		// Only the instance held in singleton initialises the wrapper, so a duplicate instance
		// does not initialise it again.
		if (singleton == this)
		{
			IDCloudWrapper.Init();
		}
	}

	protected override void OnDestroy()
	{
		if (this == singleton)
		{
		}

		base.OnDestroy();
	}

	protected virtual	void	OnApplicationPause(bool bPause)
	{
			// Pausing pushes local data; resuming requests a load, whose results are applied later
			// when ConsumeCloudData runs.
			if (bPause)
			{
				SendDataToCloud();
			}
			else
			{
				IDCloudWrapper.Load();
			}
	}

	void	OnApplicationQuit()
	{
		SendDataToCloud();
	}

	public			virtual void	EnableCloud()
	{
		IDCloudWrapper.CloudEnabled = true;
		IDCloudWrapper.Load();
		FireEventCloudEnabled();
	}

	public			virtual void	DisableCloud()
	{
		IDCloudWrapper.CloudEnabled = false;
	}

	public			virtual void	ConsumeCloudData()
	{
		if (IDCloudWrapper.HasDataFromCloud)
		{
			Dictionary<string, object> vData = null;

			// The wrapper can still hand back null even after reporting data, hence the null check
			// below.
			IDCloudWrapper.ConsumeCloudData(out vData);

			if (vData != null)
			{
				foreach (KeyValuePair<string, object> kPair in vData)
				{
					// Every cloud value must be a string; the cast throws InvalidCastException for
					// any other type.
					HandleDecryptedKey(kPair.Key, (string)kPair.Value);
				}
			}
		}
	}

	protected		void			HandleDecryptedKey(string strKey, string strValue)
	{
		if (m_vKeys.ContainsKey(strKey))
		{
			switch (m_vKeys[strKey])
			{
			case EKeyType.INT:					HandleInt			(strKey, strValue);			break;
			case EKeyType.SECURE_INT:			HandleIntSecure		(strKey, strValue);			break;
			case EKeyType.FLOAT:				HandleFloat			(strKey, strValue);			break;
			case EKeyType.SECURE_FLOAT:			HandleFloatSecure	(strKey, strValue);			break;
			}
		}
		else
		{
			Debug.LogWarning("iCloud -> NIEZNANY KLUCZ: " + strKey + " -> TRZEBA SPRAWDZIC !! ");
		}
	}

	/// <summary>
	/// Returns whether local data changed. Example: local 3 and cloud "5" stores 5 and returns
	/// true; cloud "2" keeps 3 and returns false.
	/// </summary>
	protected	bool	HandleInt(string strKey, string strValue)
	{
		int nValue = PlayerPrefsWrapper.ParseInt(strValue, 0);
		int nCurrentValue = PlayerPrefsWrapper.GetInt(strKey, 0);

		if (nValue > nCurrentValue)
		{
			PlayerPrefsWrapper.SetInt(strKey, nValue);
			return true;
		}

		return false;
	}

	protected	bool	HandleIntSecure(string strKey, string strValue)
	{
		int nValue = PlayerPrefsWrapper.ParseInt(strValue, 0);
		int nCurrentValue = PlayerPrefsWrapper.GetIntSecure(strKey, 0);

		if (nValue > nCurrentValue)
		{
			PlayerPrefsWrapper.SetIntSecure(strKey, nValue);

			if (EventIAPFromCloud != null)
			{
				EventIAPFromCloud.Invoke();
			}

			return true;
		}

		return false;
	}

	protected	bool	HandleFloat(string strKey, string strValue)
	{
		float fValue = PlayerPrefsWrapper.ParseFloat(strValue, 0f);
		float fCurrentValue = PlayerPrefsWrapper.GetFloat(strKey, 0f);

		// The same keep-the-larger rule applies: local PlayedTime 120.5 and cloud 90 keeps 120.5.
		if (fValue > fCurrentValue)
		{
			PlayerPrefsWrapper.SetFloat(strKey, fValue);
			return true;
		}

		return false;
	}

	protected	bool	HandleFloatSecure(string strKey, string strValue)
	{
		float fValue = PlayerPrefsWrapper.ParseFloat(strValue, 0f);
		float fCurrentValue = PlayerPrefsWrapper.GetFloatSecure(strKey, 0f);

		if (fValue > fCurrentValue)
		{
			PlayerPrefsWrapper.SetFloatSecure(strKey, fValue);
			return true;
		}
		
		return false;
	}
	
	public			void			SendDataToCloud()
	{
		if (IDCloudWrapper.CloudEnabled && IDCloudWrapper.CloudAvailable)
		{
			// Downloaded data is merged first, so the values pushed below already include any
			// higher cloud values.
			ConsumeCloudData();
			
			foreach(KeyValuePair<string, EKeyType> kPair in m_vKeys)
			{
				switch (kPair.Value)
				{
				case EKeyType.INT:						SendInt			(kPair.Key);	break;
				case EKeyType.SECURE_INT:				SendIntSecure	(kPair.Key);	break;
				case EKeyType.FLOAT:					SendFloat		(kPair.Key);	break;
				case EKeyType.SECURE_FLOAT:				SendFloatSecure	(kPair.Key);	break;
				}
			}
			
			IDCloudWrapper.Save();
		}
	}

	protected	void	SendInt(string strKey)
	{
		// Keys never stored locally are skipped, so a default of 0 is not uploaded for them.
		if (UnityEngine.PlayerPrefs.HasKey(strKey))
		{
			int nValue = UnityEngine.PlayerPrefs.GetInt(strKey, 0);
			IDCloudWrapper.SetIntForCloud(strKey, nValue);
		}
	}

	protected	void	SendIntSecure(string strKey)
	{
		if (PlayerPrefsWrapper.HasKeySecure(strKey))
		{
			int nValue = PlayerPrefsWrapper.GetIntSecure(strKey, 0);
			IDCloudWrapper.SetIntForCloud(strKey, nValue);
		}
	}

	protected	void	SendFloat(string strKey)
	{
		if (UnityEngine.PlayerPrefs.HasKey(strKey))
		{
			float fValue = UnityEngine.PlayerPrefs.GetFloat(strKey, 0f);
			IDCloudWrapper.SetFloatForCloud(strKey, fValue);
		}
	}

	protected	void	SendFloatSecure(string strKey)
	{
		if (PlayerPrefsWrapper.HasKeySecure(strKey))
		{
			float fValue = PlayerPrefsWrapper.GetFloatSecure(strKey, 0f);
			IDCloudWrapper.SetFloatForCloud(strKey, fValue);
		}
	}
	
	protected	void	DeleteInt	(string strKey, int nValue)
	{
		// Only the key reaches the wrapper, which removes it from cloud storage.
		IDCloudWrapper.RemoveKeyForCloud(strKey);
	}
	
	protected	void	DeleteFloat	(string strKey, float fValue)
	{
		IDCloudWrapper.RemoveKeyForCloud(strKey);
	}
	
	protected	void	FireEventCloudEnabled()
	{
		if (EventCloudEnabled != null)
		{
			EventCloudEnabled.Invoke();
		}
	}

	/// <summary>
	/// Calls to this method, including evaluation of their arguments, are compiled out unless
	/// DEBUG_CLOUD is defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_CLOUD")]
	public static void Log(string strLog)
	{
		UnityEngine.Debug.Log(strLog);
	}
}
