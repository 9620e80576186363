// Stand-in for the Unity engine (UnityEngine): Time, Input, Screen, Application, Debug, Resources,
// the on-screen keyboard and SystemInfo, with their state set by the driver.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static float ms_fLevelLoadTime;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static int frameCount { get; private set; }
		public static float timeSinceLevelLoad { get { return time - ms_fLevelLoadTime; } }
		/// <summary>
		/// This returns scaled game time from Advance, so it follows timeScale and the driver's
		/// steps. Unity's realtimeSinceStartup is wall-clock time that timeScale does not affect.
		/// </summary>
		public static float realtimeSinceStartup { get { return time; } }

		internal static void Advance(float _DeltaTime)
		{
			deltaTime = _DeltaTime * timeScale;
			time += deltaTime;
			frameCount++;
		}
		internal static void Reset()
		{
			time = 0f;
			deltaTime = 0f;
			frameCount = 0;
			ms_fLevelLoadTime = 0f;
			timeScale = 1f;
		}
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static bool ms_bHeld;
		internal static Vector2 ms_vPosition;
		internal static List<KeyCode> ms_vPressed = new List<KeyCode>();
		private static HashSet<KeyCode> ms_vDown = new HashSet<KeyCode>();
		private static HashSet<KeyCode> ms_vUp = new HashSet<KeyCode>();
		private static Touch[] ms_vTouches = new Touch[0];
		private static bool ms_bWasHeld;
		private static Vector2 ms_vLastPosition;

		public static bool multiTouchEnabled = true;
		public static Vector3 acceleration = new Vector3(0f, 0f, -1f);
		public static Vector3 mousePosition { get { return new Vector3(ms_vPosition.x, ms_vPosition.y, 0f); } }
		public static Touch[] touches { get { return (Touch[])ms_vTouches.Clone(); } }
		public static int touchCount { get { return ms_vTouches.Length; } }
		public static Touch GetTouch(int _Index) { return ms_vTouches[_Index]; }

		public static bool GetKeyDown(KeyCode _Key) { return ms_vDown.Contains(_Key); }
		/// <summary>
		/// GetKey reads the same one-frame set as GetKeyDown, so a key reads as held only on the
		/// frame it is pressed. In Unity, GetKey stays true on every frame the key is held.
		/// </summary>
		public static bool GetKey(KeyCode _Key) { return ms_vDown.Contains(_Key); }
		public static bool GetKeyUp(KeyCode _Key) { return ms_vUp.Contains(_Key); }
		/// <summary>
		/// The three mouse-button queries ignore the button number and all follow the single
		/// simulated finger. Unity tells the buttons apart.
		/// </summary>
		public static bool GetMouseButtonDown(int _Button) { return ms_vTouches.Length > 0 && ms_vTouches[0].phase == TouchPhase.Began; }
		public static bool GetMouseButton(int _Button) { return ms_bHeld; }
		public static bool GetMouseButtonUp(int _Button) { return ms_vTouches.Length > 0 && ms_vTouches[0].phase == TouchPhase.Ended; }

		// A key pressed by the driver is down for one frame and up the next; the finger's phase
		// follows from the last frame's state.
		internal static void BeginFrame()
		{
			ms_vUp = ms_vDown;
			ms_vDown = new HashSet<KeyCode>(ms_vPressed);
			ms_vPressed.Clear();
			if (ms_bHeld || ms_bWasHeld)
			{
				Touch coTouch = new Touch();
				coTouch.position = ms_vPosition;
				coTouch.deltaTime = Time.deltaTime;
				if (!ms_bWasHeld)
					coTouch.phase = TouchPhase.Began;
				else if (!ms_bHeld)
					coTouch.phase = TouchPhase.Ended;
				else
					coTouch.phase = ms_vPosition == ms_vLastPosition ? TouchPhase.Stationary : TouchPhase.Moved;
				coTouch.deltaPosition = ms_bWasHeld ? ms_vPosition - ms_vLastPosition : Vector2.zero;
				ms_vTouches = new Touch[] { coTouch };
			}
			else
				ms_vTouches = new Touch[0];
			ms_bWasHeld = ms_bHeld;
			ms_vLastPosition = ms_vPosition;
		}
		internal static void Reset()
		{
			ms_bHeld = ms_bWasHeld = false;
			ms_vPressed.Clear();
			ms_vDown.Clear();
			ms_vUp.Clear();
			ms_vTouches = new Touch[0];
			acceleration = new Vector3(0f, 0f, -1f);
		}
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 800;
		public static float dpi = 320f;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class Application
	{
		internal static string ms_sLoadedLevelName = "";
		internal static int ms_nLoadedLevel = -1;
		private static string ms_sPersistentDataPath;

		public static string persistentDataPath
		{
			get
			{
				if (ms_sPersistentDataPath == null)
					Reset(Path.Combine(Path.GetTempPath(), "game-data"));
				return ms_sPersistentDataPath;
			}
		}
		public static string dataPath = Path.Combine(AppContext.BaseDirectory, "Assets");
		public static string loadedLevelName { get { return ms_sLoadedLevelName; } }
		public static int loadedLevel { get { return ms_nLoadedLevel; } }
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool runInBackground;
		public static int targetFrameRate = -1;
		public static SystemLanguage systemLanguage
		{
			get
			{
				string sCode = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
				SystemLanguage eLanguage;
				if (sCode == "iv")
					return SystemLanguage.English;
				return Enum.TryParse(CultureInfo.GetCultureInfo(sCode).EnglishName, out eLanguage) ? eLanguage : SystemLanguage.Unknown;
			}
		}

		internal static void Reset(string _PersistentDataPath)
		{
			ms_sPersistentDataPath = _PersistentDataPath;
			Directory.CreateDirectory(_PersistentDataPath);
			ms_sLoadedLevelName = "";
			ms_nLoadedLevel = -1;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}

		public static void LoadLevel(string _Name) { Driver.RequestLoad(_Name); }
		public static void LoadLevel(int _Index) { Driver.RequestLoad(Driver.SceneName(_Index)); }
		/// <summary>
		/// The URL is only logged. Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string _Url) { Debug.Log("[OpenURL] " + _Url); }
		public static void Quit()
		{
			Debug.Log("[Quit]");
			Driver.SendToAll("OnApplicationQuit", null);
			PlayerPrefs.Save();
			Driver.QuitRequested = true;
		}

		// Writes a blank PNG of the screen's size times the factor at the end of the frame (here as the next
		// frame starts), as Unity does; a relative name goes under persistentDataPath.
		public static void CaptureScreenshot(string _FileName) { CaptureScreenshot(_FileName, 1); }
		public static void CaptureScreenshot(string _FileName, int _SuperSize)
		{
			int nFactor = Math.Max(1, _SuperSize);
			string sPath = Path.IsPathRooted(_FileName) ? _FileName : Path.Combine(persistentDataPath, _FileName);
			byte[] vPng = PngCodec.Encode(Screen.width * nFactor, Screen.height * nFactor, null);
			Driver.Post(() =>
			{
				File.WriteAllBytes(sPath, vPng);
				Debug.Log("[Screenshot] " + sPath);
			});
		}
	}

	public static class Debug
	{
		private static void Write(string _Line)
		{
			Driver.Log.Add(_Line);
			if (Driver.EchoLog)
				Console.WriteLine(_Line);
		}
		public static void Log(object _Message) { Write(_Message == null ? "Null" : _Message.ToString()); }
		public static void Log(object _Message, Object _Context) { Log(_Message); }
		public static void LogWarning(object _Message) { Write("Warning: " + _Message); }
		public static void LogWarning(object _Message, Object _Context) { LogWarning(_Message); }
		public static void LogError(object _Message) { Write("Error: " + _Message); }
		public static void LogError(object _Message, Object _Context) { LogError(_Message); }
		public static void LogException(Exception _Exception) { Write("Exception: " + _Exception); }
		/// <summary>
		/// Break only writes a log line and pauses nothing, unlike Unity, where it pauses the
		/// editor.
		/// </summary>
		public static void Break() { Write("[Debug.Break]"); }
		public static void DebugBreak() { Write("[Debug.DebugBreak]"); }
		public static void DrawLine(Vector3 _Start, Vector3 _End, Color _Color) { }
		public static void DrawRay(Vector3 _Start, Vector3 _Direction, Color _Color) { }
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> ms_vAssets = new Dictionary<string, Object>();

		// A registered asset, else a text file shipped under Resources beside the program.
		public static Object Load(string _Path) { return Load(_Path, typeof(Object)); }
		public static T Load<T>(string _Path) where T : Object { return Load(_Path, typeof(T)) as T; }
		public static Object Load(string _Path, Type _Type)
		{
			Object coAsset;
			if (ms_vAssets.TryGetValue(_Path, out coAsset) && coAsset && _Type.IsInstanceOfType(coAsset))
				return coAsset;
			// Apart from registered assets, only text can load. A request for any type a TextAsset
			// cannot be assigned to gives null. For text, the first file whose name matches with
			// any extension is read. Unity loads any asset type found under Resources.
			if (!_Type.IsAssignableFrom(typeof(TextAsset)))
				return null;
			string sFolder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(_Path));
			if (!Directory.Exists(sFolder))
				return null;
			foreach (string sFile in Directory.GetFiles(sFolder, Path.GetFileName(_Path) + ".*"))
			{
				TextAsset coText = new TextAsset(File.ReadAllText(sFile));
				coText.name = Path.GetFileName(_Path);
				return coText;
			}
			return null;
		}
		// Editor only, as in Unity: outside the editor (here Android) it always gives null.
		public static Object LoadAssetAtPath(string _Path, Type _Type)
		{
			Object coAsset;
			if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor)
				return null;
			return ms_vAssets.TryGetValue(_Path, out coAsset) && _Type.IsInstanceOfType(coAsset) ? coAsset : null;
		}
		/// <summary>
		/// Does nothing here. In Unity it frees the asset's memory.
		/// </summary>
		public static void UnloadAsset(Object _Asset) { }
	}

	public sealed class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard ms_Current;
		public string text;
		public bool done;
		public bool active = true;

		public static TouchScreenKeyboard Open(string _Text) { return Open(_Text, TouchScreenKeyboardType.Default); }
		public static TouchScreenKeyboard Open(string _Text, TouchScreenKeyboardType _Type)
		{
			ms_Current = new TouchScreenKeyboard();
			ms_Current.text = _Text;
			Debug.Log("[Keyboard] " + _Text);
			return ms_Current;
		}
	}

	public static class SystemInfo
	{
		public static string deviceName { get { return Environment.MachineName; } }
	}

	public class MissingComponentException : Exception
	{
		public MissingComponentException(string _Message) : base(_Message) { }
	}
}
