using UnityEngine;
using System;
using System.Text;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Globalization;
using System.Collections.Generic;

/// <summary>
/// Static holder for small helper classes used across the game; every member here is static and
/// keeps no state of its own.
/// </summary>
public static class IDUtils
{
	public class UtilEtcetera
	{
		public static Texture2D GetScreenShot ( Camera coCamera, int nWidth, int nHeight, int nDepthBuffer )
		{
			// The temporary texture must be released below; leaving RenderTexture.active or
			// targetTexture pointing at it would keep later renders going to it.
			RenderTexture temporary = RenderTexture.GetTemporary ( nWidth, nHeight, nDepthBuffer );
			RenderTexture.active = temporary;
			coCamera.targetTexture = temporary;
			// When the size differs from the screen, the camera aspect is recomputed so the image
			// is not stretched to the screen ratio.
			if ( nWidth != Screen.width || nHeight != Screen.height )
			{
				coCamera.ResetAspect ();
			}

			coCamera.Render ();

			Texture2D temporaryTexture = new Texture2D ( temporary.width, temporary.height, TextureFormat.ARGB32, false );
			// ReadPixels copies from RenderTexture.active, so this must come after Render and
			// before active is cleared. Apply is not called, so the pixels are on the CPU side
			// only.
			temporaryTexture.ReadPixels ( new Rect ( 0f, 0f, temporary.width, temporary.height ), 0, 0 );

			coCamera.targetTexture = null;
			RenderTexture.active = null;
			RenderTexture.ReleaseTemporary ( temporary );

			return temporaryTexture;
		}

		public static void OpenFacebookPage ( string strFacebookHttp, string strFacebookLink )
		{
			// If the first URL opens an outside app, the game is paused within a second; when it
			// is not, the first URL is read as "not handled", and the second URL is opened then.
			Application.OpenURL ( strFacebookLink );

			new GameObject ( "OpenURLFallback" ).AddComponent<OpenURLFallback> ().m_strUrl = strFacebookHttp;
		}

		/// <summary>
		/// Opens its URL a second after it is added, unless the application was paused by then.
		/// </summary>
		public class OpenURLFallback : MonoBehaviour
		{
			public string m_strUrl;
			private bool m_bPaused;

			private void OnApplicationPause ( bool bPause )
			{
				m_bPaused |= bPause;
			}

			private System.Collections.IEnumerator Start ()
			{
				yield return new WaitForSeconds ( 1f );

				if ( !m_bPaused )
				{
					Application.OpenURL ( m_strUrl );
				}
				Destroy ( gameObject );
			}
		}
	}

	public class UtilTime
	{
		/// <summary>
		/// Gets the passed time since last time, format is given.
		/// </summary>
		/// <returns>The passed time since last time.</returns>
		/// <param name="strTimeID">String time I.</param>
		public static TimeSpan GetPassedTimeSinceLastTime(string strTimeID)
		{
			// Saving and loading both use en-US so the stored string parses the same whatever the
			// device locale is.
			CultureInfo _cultureInfo = new CultureInfo("en-US");

			// A missing key defaults to now, so the first call returns roughly zero.
			string _strDateTimePrev = PlayerPrefsWrapper.GetString(strTimeID, DateTime.Now.ToString(_cultureInfo.DateTimeFormat));
			DateTime _cDateTimePrev;

			try {
				_cDateTimePrev  = DateTime.Parse(_strDateTimePrev, _cultureInfo);

				DateTime _cDateTimeNext = DateTime.Now;
				
				return _cDateTimeNext.Subtract (_cDateTimePrev);
			}
			catch(Exception _e) {
				Debug.LogWarning ("Nie uda³o sie wczytywanie date wyjscia = " + _e.Message);
				// A value that cannot be parsed counts as zero elapsed time rather than failing.
				return new TimeSpan (0,0,0);
			}
		}
		public static TimeSpan GetPassedTime(DateTime prevDate, DateTime nextDate)
		{
			return nextDate.Subtract (prevDate);
		}
		public static void SaveTime( string strTimeID, DateTime cDate)
		{
			CultureInfo _cultureInfo = new CultureInfo("en-US");
			
			// zapisz data wyjscia
			PlayerPrefsWrapper.SetString(strTimeID, cDate.ToString(_cultureInfo.DateTimeFormat));
		}
		public static DateTime LoadTime(string strTimeID)
		{
			CultureInfo _cultureInfo = new CultureInfo("en-US");
			
			string _strDateTimePrev = PlayerPrefsWrapper.GetString(strTimeID, DateTime.Now.ToString(_cultureInfo.DateTimeFormat));
			
			try {
					// Falls back to now when the stored value cannot be parsed, matching the
					// zero-span fallback above.
					return DateTime.Parse(_strDateTimePrev, _cultureInfo);
			}
			catch(Exception _e) {
				Debug.LogWarning ("Nie uda³o sie wczytywanie date wyjscia = " + _e.Message);
				return DateTime.Now;
			}
		}
	}

	/////////////////////////
	// CLASS UTILS TEXT
	/////////////////////////
	public class UtilText
	{
		private static int FindCharacter (char id, Font font)
		{
			int indexId = -1;
			CharacterInfo[] arrayCharacterInfo = font.characterInfo;

			for ( int i = 0; i < arrayCharacterInfo.Length; i++ )
			{
				if ( arrayCharacterInfo [i].index == id )
				{
					indexId = i;
					break;
				}
			}

			return indexId;
		}
		
		// Format nScore to 000.000.000 here
		public static string FormatScore(int  nScore)
		{
			// zmieniany score to string
			string _strScore = nScore.ToString ("D9");
			
			// wstawiam kropki
			_strScore = _strScore.Insert (3, ".");
			// Index 7, not 6, because the first dot has already moved the text one place right.
			_strScore = _strScore.Insert (7, ".");
			
			return _strScore;
		}
		/// <summary>
		/// Reduces the text size.
		/// </summary>
		/// <returns>The text size.</returns>
		/// <param name="strText">String text.</param>
		/// <param name="fWidth">F width.</param>
		/// <param name="textMesh">Text mesh.</param>
		public static string ReduceTextSize(string strText, float fWidth, TextMesh textMesh, char cFinish = '@')
		{
			// Width of a text in the font; a character the font lacks adds nothing.
			System.Func<string, float> _fnWidth = _strPart => {
				float _fWidth = 0.0f;
				foreach ( char _c in _strPart ) {
					int _nIndex = FindCharacter ( _c, textMesh.font );
					_fWidth += _nIndex < 0 ? 0.0f : textMesh.font.characterInfo [_nIndex].width;
				}
				return _fWidth;
			};
			string [] _arrayStrings = strText.Split (' ');

			if ( _arrayStrings == null || _arrayStrings.Length == 0 || _fnWidth ( strText ) <= fWidth ) {
				return strText;
			}

			// Whole words that fit together with cFinish.
			string _strCut = "";
			for ( int i = 0; i < _arrayStrings.Length; i++ ) {
				string _strNext = i == 0 ? _arrayStrings [i] : _strCut + " " + _arrayStrings [i];
				if ( _fnWidth ( _strNext + cFinish ) > fWidth )
					break;
				_strCut = _strNext;
			}

			return _strCut + cFinish;
		}
		public static string GetString(byte [] strBytes)
		{
			// UTF-16 little-endian, two bytes per char; GetBytes and GetString must pair with each
			// other.
			return (System.Text.Encoding.Unicode.GetString (strBytes));
		}
		public static byte [] GetBytes (string strText)
		{
			return (System.Text.Encoding.Unicode.GetBytes (strText));
		}
	}
	
	/////////////////////////
	// CLASS UTILS FILE
	/////////////////////////				
	
	public class UtilFile
	{
		// Read all text from path
		public static string [] ReadAllLines( string path )
		{
			try {
				return File.ReadAllLines(path);
			} catch ( Exception _e ) {
				Debug.LogError ( "Exception -> ReadAllLines -> Path = " +path +"-> \n" +_e.Message);
			}

			// A read failure is logged and turns into an empty array, so callers cannot tell it
			// apart from an empty file.
			return new string [] {};
		}
		
		// Write all text to path
		public static void WriteAllLines( string path, string[] vAllLines )
		{
			File.WriteAllLines (path, vAllLines);
		}
		
		// Read all text
		public static string ReadAllText( string filename ) 
		{
			string text = string.Empty;
			// true lets the reader detect the encoding from a byte order mark.
			using ( StreamReader streamReader = new StreamReader(filename, true) )
			{
				text = streamReader.ReadToEnd();
			}
			return text;
		}
		
		// Write all text
		public static void WriteAllText( string filename, string contents )
		{
			using ( StreamWriter streamWriter = new StreamWriter(filename) )
			{
				streamWriter.Write(contents);
			}
		}

        // Get file dir
        public static string GetResourceFilePath(string strFileName)
        {
            if (!string.IsNullOrEmpty(strFileName))
            {
                if (strFileName.Contains("Assets/Resources/"))
                {
                    // Only the text after the prefix is kept, wherever in the path it is found.
                    strFileName = strFileName.Substring(strFileName.IndexOf("Assets/Resources/") + "Assets/Resources/".Length);
                }
                int _nLastIndex = strFileName.LastIndexOf('.');
                if (_nLastIndex >= 0)
                {
                    // Removes the extension, e.g. "Assets/Resources/ui/icon.png" gives "ui/icon",
                    // the form Resources.Load expects.
                    strFileName = strFileName.Remove(_nLastIndex, strFileName.Length - _nLastIndex);
                }
            }
            else
            {
                Debug.LogError("Error -> GetFileDir -> String is Null or Empty !");
            }

            return strFileName;
        }
		
		public static byte[] GetCRC( byte[] tData )
		{
			byte[] results;
			
			// MD5 is used here only as a content fingerprint; the result is always 16 bytes.
			using (MD5 md5 = MD5.Create ()) // System.Security.Cryptography
					results = md5.ComputeHash (tData);
			 
			return results;
		}
		
		public static bool CompareCRC( byte[] tData1, byte[] tData2 )
		{
			// Null or different lengths give false, so two nulls also compare as unequal.
			if (tData1 == null || tData2 == null || tData1.Length != tData2.Length) {
					return false;
			}

			for ( int i = 0; i < tData1.Length; i++ )
			{
				if ( tData1 [i] != tData2 [i] )
				{
					return false;
				}
			}

			return true;
		}
	}
	
	
	/////////////////////////
	// UTILS CLASS MATH
	/////////////////////////
	public class UtilMath
	{
		public static float Angle(Vector3 from ,Vector3 to)
		{
			// Signed angle around the Y axis: the unsigned 0..180 angle is negated when the cross
			// product points down.
			return Vector3.Angle(to, from) * (Vector3.Cross(from, to).y < 0 ? - 1 : 1);
		}
		
		// Zwraca true jezeli warto¶c 'a' jest równa w przybli¿eniu b
		public static bool Approximately(float a, float b, float epsilon)
		{
			return Mathf.Abs(a - b) < epsilon;	
		}
		
		//	<param name="a">wartoæ poczatkowa</param>
		//	<param name="b">wartoæ koñcowa</param>
		//	<param name="t">wspó³czynnik t (0.0 .. 1.0)</param>
		public static float Lerp( float a, float b, float t )
		{
			return (1 - t) * a + b * t;
		}
		
		// funkcja pionowa
		public static float Slerp(float a, float b, float t)
		{
			// Ease-out: t = 0.5 gives sin(pi/4), about 0.707 of the way from a to b.
			float fSinus = Mathf.Sin(t * Mathf.PI / 2);

			return Mathf.Lerp(a, b,fSinus);
		}
	}
}

//////////////////////////////////
// CLASS OF DEBUG
/////////////////////////////////
public class IDebug
{
	// LOG
	[System.Diagnostics.Conditional("ENABLE_LOGS")]
	public static void log ( string strText )
	{
		Debug.Log (strText);
	}
	// Log with formating
	[System.Diagnostics.Conditional("ENABLE_LOGS")]
	public static void log ( string strFormat, params object[] paramList )
	{
		Debug.Log (string.Format (strFormat, paramList));
	}

	// Log with formating
	[System.Diagnostics.Conditional("ENABLE_LOGS")]
	public static void warn ( string strFormat, params object[] paramList )
	{
		Debug.LogWarning (string.Format (strFormat, paramList));
	}

	// Log with formating
	[System.Diagnostics.Conditional("ENABLE_LOGS")]
	public static void error ( string strFormat, params object[] paramList )
	{
		Debug.LogError (string.Format (strFormat, paramList));
	}
	
	// Log Assert
	[System.Diagnostics.Conditional ("UNITY_EDITOR")]
	[System.Diagnostics.Conditional ("ENABLE_LOGS")]
	public static void assert( bool bCondition )
	{
	}
	
	/// <summary>
	/// Kept when either UNITY_EDITOR or ENABLE_LOGS is defined.
	/// </summary>
	[System.Diagnostics.Conditional ("UNITY_EDITOR")]
	[System.Diagnostics.Conditional ("ENABLE_LOGS")]
	public static void assert( bool bCondition, string strAssetString )
	{
	}
	
	[System.Diagnostics.Conditional ("UNITY_EDITOR")]
	[System.Diagnostics.Conditional ("ENABLE_LOGS")]
	public static void assert( bool bCondition, string strAssetString, bool bPauseOnFail )
	{
		if ( !bCondition)
		{
			Debug.LogError( "assert failed! " + strAssetString );
				
			if ( bPauseOnFail )
			{
				Debug.Break();
			}
		}
	}
}
