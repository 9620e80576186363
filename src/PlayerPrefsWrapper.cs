/*
 * Wraps Unity PlayerPrefs with plain accessors and *Secure variants that keep both key and value
 * scrambled. The nested SecurePrefs turns every int, float or string into text, passes the name
 * and the text through Encrypt, and stores the result as a PlayerPrefs string. Reading reverses
 * these steps and parses the text back to the requested type. Encrypt and Decrypt XOR the text's
 * bytes with m_tByteKey and write them as hyphen-separated hex pairs. Two helpers move an entry
 * between plain and scrambled storage, with KeyType choosing the parser.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

public static class PlayerPrefsWrapper
{	
	public static class SecurePrefs
	{
		/// <summary>
		/// The numeric values index s_GetPrefs and s_SetPrefs, so the order here must match the
		/// order of the lambdas in both arrays.
		/// </summary>
		public enum KeyType
		{
			Float = 0,
			Int = 1,
			String = 2

		}

		private delegate object GetKeyDelegate(string name, string defaultValue);
		private delegate object SetKeyDelegate(string name, string value);
		/// <summary>
		/// Reads a plain, unscrambled pref. An empty defaultValue selects the overload that uses
		/// the wrapper's own default (0 for numbers); any other defaultValue is parsed and passed
		/// as the default.
		/// </summary>
		private static GetKeyDelegate[] s_GetPrefs = 
		{
			(name, defaultValue) => { return (defaultValue != string.Empty)? PlayerPrefsWrapper.GetFloat(name, float.Parse(defaultValue)) : PlayerPrefsWrapper.GetFloat(name); },
			(name, defaultValue) => { return (defaultValue != string.Empty)? PlayerPrefsWrapper.GetInt(name, int.Parse(defaultValue)) : PlayerPrefsWrapper.GetInt(name); },
			(name, defaultValue) => { return PlayerPrefsWrapper.GetString(name, defaultValue);
			}
		};
		
		/// <summary>
		/// Parses the text, writes it as a plain pref of the given type and returns the parsed
		/// value. Text that does not parse throws before anything is written.
		/// </summary>
		private static SetKeyDelegate[] s_SetPrefs = 
		{
			(name, value) => { float val = float.Parse(value); PlayerPrefsWrapper.SetFloat(name, float.Parse(value)); return val; },
			(name, value) => { int val = int.Parse(value); PlayerPrefsWrapper.SetInt(name, val); return val; },
			(name, value) => { PlayerPrefsWrapper.SetString(name, value); return value; }
		};

		public static bool HasKey(string name)
		{
			// Only the scrambled name is checked, so a plain entry with the same name is not seen.
			return PlayerPrefsWrapper.HasKey(Encrypt(name));
		}

		public static bool HasKey(string name, bool allowUncrypted)
		{
			if(PlayerPrefsWrapper.HasKey(Encrypt(name)))
			{
				return true;
			}
			else if(allowUncrypted)
			{
				return PlayerPrefsWrapper.HasKey(name);
			}
			return false;
		}

		public static void DeleteKey(string name)
		{
			// Removes both the scrambled and the plain entry.
			DeleteKey(name, true);
		}

		public static void DeleteKey(string name, bool allowUncrypted)
		{
			string encryptedName = Encrypt(name);
			if(PlayerPrefsWrapper.HasKey(encryptedName))
			{
				PlayerPrefsWrapper.DeleteKey(encryptedName);
			}
			
			if(allowUncrypted)
			{
				if(PlayerPrefsWrapper.HasKey(name))
				{
					PlayerPrefsWrapper.DeleteKey(name);
				}
			}
		}

		public static void SetInt(string name, int value)
		{
			SetString(name, value.ToString(), KeyType.Int);
		}
		
		public static int GetInt(string name, int defaultValue)
		{
			try
			{
				// An absent key yields the default's text, which parses back to the default.
				// Stored text that does not parse is logged, and the default is returned.
				return int.Parse(GetString(name, defaultValue.ToString(), KeyType.Int));
			}
			catch(Exception e)
			{
				Debug.LogError ("PlayerPrefsWrapper -> nie udalo sie sparsowac klucza = " + name + "\n" + e.Message);
				return defaultValue;
			}
		}

		public static void SetFloat(string name, float value)
		{
			SetString(name, value.ToString(), KeyType.Float);
		}
		
		public static float GetFloat(string name, float defaultValue)
		{
			try
			{
				return float.Parse(GetString(name, defaultValue.ToString(), KeyType.Float));
			}
			catch(Exception e)
			{
				Debug.LogError ("PlayerPrefsWrapper -> nie udalo sie sparsowac klucza = " + name + "\n" + e.Message);
				return defaultValue;
			}
		}
		
		public static void SetString(string name, string value)
		{
			SetString(name, value, KeyType.String);
		}
		
		public static string GetString(string name, string defaultValue)
		{
			return GetString(name, defaultValue, KeyType.String);
		}

		public static object FromEncryptedToUnencrypted(string name, KeyType type)
		{
			if(HasKey(name))
			{
				string value = GetString(name, string.Empty, type);
				// The scrambled entry is decrypted and written as a plain typed pref before it is
				// deleted. Passing false keeps the plain entry just written. Returns null when no
				// scrambled entry exists.
				object prefs = s_SetPrefs[(int)type](name, value);
				DeleteKey(name, false);
				
				return prefs;
			}
			return null;
		}

		public static object FromUnencrypredToEncrypted(string name, KeyType type)
		{
			if(PlayerPrefsWrapper.HasKey(name))
			{
				// The empty default makes the plain getter use its own default. The value is
				// rewritten as scrambled text of the same type, and the plain entry is removed.
				object value = s_GetPrefs[(int)type](name, string.Empty);
				PlayerPrefsWrapper.DeleteKey(name);
				SetString(name, value.ToString(), type);
				
				return value;
			}
			return null;
		}

		private static void SetString(string name, string value, KeyType type)
		{
			string encryptedName = Encrypt(name);
			// The type is not stored, so a reader must request the same type to parse the value.
			string encryptedValue = Encrypt(value);
			PlayerPrefsWrapper.SetString(encryptedName, encryptedValue);
		}

		private static string GetString(string name, string defaultValue, KeyType type)
		{
			string encryptedName = Encrypt(name);
			// The default is returned as given, without scrambling or decrypting.
			if(PlayerPrefsWrapper.HasKey(encryptedName))
			{
				string encryptedStringValue = PlayerPrefsWrapper.GetString(encryptedName, string.Empty);
				string encryptedTypedValue = Decrypt(encryptedStringValue);
				return encryptedTypedValue;
			}
			return defaultValue;
		}
	}

	/// <summary>
	/// Key for EncryptDecrypt; changing it makes every stored scrambled entry unreadable and its
	/// name unfindable.
	/// </summary>
	private static byte[] m_tByteKey = new byte[] { 1, 2, 3, 4, 5, 6 };
	
	public static bool HasKey(string strKey)
	{
		return PlayerPrefs.HasKey(strKey);
	}

	public static bool HasKeySecure(string strKey)
	{
		return SecurePrefs.HasKey(strKey);
	}
	
	public static void DeleteKey(string strKey)
	{
		PlayerPrefs.DeleteKey(strKey);
	}

	public static void DeleteKeySecure(string strKey)
	{
		SecurePrefs.DeleteKey(strKey);
	}
	
	public static void LoadRepository(string repository_name)
	{
		// IGNORE:
	}
	
	public static void SaveRepository(string repository_name)
	{
		// IGNORE:
	}
	
	public static void SaveRepositoryCloud(string repository_name)
	{
		// IGNORE:
	}
	
	public static void DeleteRepository(string repository_name)
	{
		// Only the single PlayerPrefs key named after the repository is deleted.
		if(PlayerPrefs.HasKey(repository_name))
		{
			PlayerPrefs.DeleteKey(repository_name);
		}
	}

	public static void SetInt(string strKey, int nValue)
	{
		PlayerPrefs.SetInt (strKey, nValue);
	}

	public static void SetIntSecure(string strKey, int nValue)
	{
		SecurePrefs.SetInt (strKey, nValue);
	}
	
	public static int GetInt(string strKey, int nDefaultValue = 0)
	{
		return PlayerPrefs.GetInt(strKey, nDefaultValue);
	}
	
	public static int GetIntSecure(string strKey, int nDefaultValue = 0)
	{
		return SecurePrefs.GetInt(strKey, nDefaultValue);
	}

	public static void SetFloat(string strKey, float fValue)
	{
		PlayerPrefs.SetFloat (strKey, fValue);
	}
	
	public static void SetFloatSecure(string strKey, float fValue)
	{
		SecurePrefs.SetFloat (strKey, fValue);
	}

	public static float GetFloat(string strKey, float fDefaultValue = 0.0f)
	{
		return PlayerPrefs.GetFloat(strKey, fDefaultValue);
	}

	public static float GetFloatCloud(string strKey, float fDefaultValue = 0.0f)
	{		
		try
		{
			// Any exception from the cloud read is logged, and the default is returned.
			return IDCloudWrapper.GetFloat(strKey, fDefaultValue);
		}
		catch(Exception e)
		{
			Debug.LogError("GetFloatCloud Failed -> " + strKey + " -> " + e.Message);
			return fDefaultValue;
		}
	}

	public static float GetFloatSecure(string strKey, float fDefaultValue = 0.0f)
	{
		return SecurePrefs.GetFloat(strKey, fDefaultValue);
	}

	public static void SetString(string strKey, string strValue)
	{
		PlayerPrefs.SetString (strKey, strValue);
	}

	public static void SetStringSecure(string strKey, string strValue)
	{
		SecurePrefs.SetString (strKey, strValue);
	}

	public static string GetString(string strKey, string strDefaultValue = "")
	{
		return PlayerPrefs.GetString(strKey, strDefaultValue);
	}
	
	public static string GetStringSecure(string strKey, string strDefaultValue = "")
	{
		return SecurePrefs.GetString(strKey, strDefaultValue);
	}

	public static int ParseInt(string strValue, int nDefaultValue)
	{
		try
		{
			// Any parse error, including null, bad format or overflow, yields the default.
			return Int32.Parse(strValue);
		}
		catch
		{
			return nDefaultValue;
		}
	}

	public static float ParseFloat(string strValue, float fDefaultValue)
	{
		try
		{
			return float.Parse(strValue);
		}
		catch
		{
			return fDefaultValue;
		}
	}
	
	public static string Encrypt(string strDecrypted)
	{
		// An empty string comes back unchanged, so an empty name or value is stored as empty.
		if(strDecrypted != string.Empty)
		{
			byte[] dataToEncrypt = IDUtils.UtilText.GetBytes(strDecrypted);
			EncryptDecrypt(dataToEncrypt, m_tByteKey);
			// BitConverter.ToString writes each byte as two hex digits joined by hyphens; for
			// example, bytes 0x0A and 0xFF become "0A-FF".
			return BitConverter.ToString(dataToEncrypt);
		}
		return string.Empty;
	}
	
	public static string Decrypt(string strEncrypted)
	{
		if(strEncrypted != string.Empty)
		{
			// n bytes take 3n-1 characters, so (length+1)/3 recovers n. For example, "0A-FF" has
			// length 5, (5+1)/3 = 2, and pair n starts at index 3n.
			int iSize = (strEncrypted.Length + 1) / 3;
			byte[] dataToEncrypt = new byte[iSize];
			for(int n = 0; n < iSize; n++)
			{
				dataToEncrypt[n] = Convert.ToByte(strEncrypted.Substring(3 * n, 2), 16);
			}
			EncryptDecrypt(dataToEncrypt, m_tByteKey);
			return IDUtils.UtilText.GetString(dataToEncrypt);
		}
		return string.Empty;
	}

	public static void EncryptDecrypt (byte[] data, byte[] key)
	{
		if(data == null)
			throw new ArgumentNullException("data");
		if(key == null)
			throw new ArgumentNullException("key");
		if(key.Length==0)
			throw new ArgumentOutOfRangeException("key cannot be empty");
		int keyIndex=0;
		for(int n=0;n<data.Length;n++)
		{
			// XORs each byte in place with the key, repeating the key every key.Length bytes.
			// Applying it twice with the same key restores the data, which is why Encrypt and
			// Decrypt share this method.
			data[n]=(byte)(data[n] ^ key[keyIndex]);
			keyIndex++;
			if(keyIndex>=key.Length)
				keyIndex=0;
		}
	}
	
	/// <summary>
	/// Calls to Log are removed unless the DEBUG_PLAYER_PREFS symbol is defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_PLAYER_PREFS")]
	static void Log(string log)
	{
		Debug.Log (log);
	}
}
