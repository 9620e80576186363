// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in a file under persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> ms_vValues;
		private static string ms_sFile;

		private static Dictionary<string, object> Values
		{
			get
			{
				string sFile = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
				if (ms_vValues == null || ms_sFile != sFile)
				{
					ms_sFile = sFile;
					ms_vValues = new Dictionary<string, object>();
					if (File.Exists(sFile))
						foreach (string sLine in File.ReadAllLines(sFile))
						{
							string[] vParts = sLine.Split('\t');
							if (vParts.Length != 3)
								continue;
							string sKey = Decode(vParts[1]);
							string sValue = Decode(vParts[2]);
							if (vParts[0] == "i")
								ms_vValues[sKey] = int.Parse(sValue, CultureInfo.InvariantCulture);
							else if (vParts[0] == "f")
								ms_vValues[sKey] = float.Parse(sValue, CultureInfo.InvariantCulture);
							else
								ms_vValues[sKey] = sValue;
						}
				}
				return ms_vValues;
			}
		}
		private static string Encode(string _Text) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(_Text)); }
		private static string Decode(string _Text) { return Encoding.UTF8.GetString(Convert.FromBase64String(_Text)); }

		// Forgets what is in memory; the next read loads the file of the current persistentDataPath.
		internal static void Reload() { ms_vValues = null; }

		public static void SetInt(string _Key, int _Value) { Values[_Key] = _Value; }
		public static void SetFloat(string _Key, float _Value) { Values[_Key] = _Value; }
		public static void SetString(string _Key, string _Value) { Values[_Key] = _Value ?? ""; }
		public static int GetInt(string _Key) { return GetInt(_Key, 0); }
		public static int GetInt(string _Key, int _Default)
		{
			object coValue;
			return Values.TryGetValue(_Key, out coValue) && coValue is int ? (int)coValue : _Default;
		}
		public static float GetFloat(string _Key) { return GetFloat(_Key, 0f); }
		public static float GetFloat(string _Key, float _Default)
		{
			object coValue;
			return Values.TryGetValue(_Key, out coValue) && coValue is float ? (float)coValue : _Default;
		}
		public static string GetString(string _Key) { return GetString(_Key, ""); }
		public static string GetString(string _Key, string _Default)
		{
			object coValue;
			return Values.TryGetValue(_Key, out coValue) && coValue is string ? (string)coValue : _Default;
		}
		public static bool HasKey(string _Key) { return Values.ContainsKey(_Key); }
		public static void DeleteKey(string _Key) { Values.Remove(_Key); }

		public static void Save()
		{
			List<string> vLines = new List<string>();
			foreach (KeyValuePair<string, object> pValue in Values)
			{
				string sType = pValue.Value is int ? "i" : pValue.Value is float ? "f" : "s";
				string sValue = pValue.Value is float ? ((float)pValue.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pValue.Value, CultureInfo.InvariantCulture);
				vLines.Add(sType + "\t" + Encode(pValue.Key) + "\t" + Encode(sValue));
			}
			File.WriteAllLines(ms_sFile, vLines);
		}
	}
}
