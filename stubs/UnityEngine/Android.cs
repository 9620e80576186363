// Stand-in for the Unity engine (UnityEngine): AndroidJavaClass and AndroidJavaObject, answered by
// a device stand-in for the calls the game makes (the activity's locale, from this machine's
// culture). Unknown calls log a warning and return the default.
using System;
using System.Globalization;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		private string m_sClassName;

		public AndroidJavaObject(string _ClassName, params object[] _Args) { m_sClassName = _ClassName; }

		public void Dispose() { }

		public void Call(string _Method, params object[] _Args) { Call<object>(_Method, _Args); }
		public T Call<T>(string _Method, params object[] _Args) { return Answer<T>(m_sClassName + "." + _Method + "()"); }
		public T Get<T>(string _Field) { return Answer<T>(m_sClassName + "." + _Field); }
		public T GetStatic<T>(string _Field) { return Answer<T>(m_sClassName + "." + _Field); }
		public T CallStatic<T>(string _Method, params object[] _Args) { return Answer<T>(m_sClassName + "." + _Method + "()"); }

		// The device: what each known member gives.
		private static T Answer<T>(string _Member)
		{
			object oValue;
			switch (_Member)
			{
				case "com.unity3d.player.UnityPlayer.currentActivity": oValue = new AndroidJavaObject("android.app.Activity"); break;
				case "android.app.Activity.getResources()": oValue = new AndroidJavaObject("android.content.res.Resources"); break;
				case "android.content.res.Resources.getConfiguration()": oValue = new AndroidJavaObject("android.content.res.Configuration"); break;
				case "android.content.res.Configuration.locale": oValue = new AndroidJavaObject("java.util.Locale"); break;
				case "java.util.Locale.getCountry()": oValue = Country(); break;
				case "java.util.Locale.getLanguage()": oValue = CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "iv" ? "en" : CultureInfo.CurrentCulture.TwoLetterISOLanguageName; break;
				default:
					Debug.LogWarning("AndroidJavaObject: no answer for " + _Member);
					return default(T);
			}
			if (oValue is T)
				return (T)oValue;
			Debug.LogWarning("AndroidJavaObject: " + _Member + " is not a " + typeof(T).Name);
			return default(T);
		}

		// The region of the current culture, or empty when it names none (as Android does).
		private static string Country()
		{
			try
			{
				CultureInfo coCulture = CultureInfo.CurrentCulture;
				RegionInfo coRegion = coCulture.IsNeutralCulture || coCulture.Name == "" ? RegionInfo.CurrentRegion : new RegionInfo(coCulture.Name);
				string sCountry = coRegion.TwoLetterISORegionName;
				return sCountry == "IV" || sCountry.Length != 2 ? "" : sCountry.ToUpperInvariant();
			}
			catch (ArgumentException)
			{
				return "";
			}
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string _ClassName) : base(_ClassName) { }
	}
}
