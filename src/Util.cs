using UnityEngine;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;


/// <summary>
/// Some Helper scripts
/// </summary>
public static class Util
{
    //*******************************************************************
    //*******************************************************************
    //*******************************************************************
    /// <summary>
    /// invokes an editor script. this way we can have all our editor scripts
    /// decoupled from our runtime code. this avoids "editor" dlls being compiled
    /// in mobile builds.
    /// </summary>    
    [Conditional("UNITY_EDITOR")]
    public static void InvokeEditorStaticMethod(string strClassName, string strMethodName, object[] tParams, Type[] argTypes)
    {

        // Calls are removed at compile time, arguments included, unless UNITY_EDITOR is defined;
        // the type is looked up in the editor assembly and comes back null if that is not loaded.
        Type tTtype = Type.GetType(strClassName + ", Assembly-CSharp-Editor");

        if (tTtype != null)
        {
            // argTypes must match the exact parameter list, including non-public methods; an empty
            // array matches only a parameterless method.
            MethodInfo tMethod = tTtype.GetMethod(strMethodName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, argTypes, null);

            if (tMethod != null)
            {
                tMethod.Invoke(null, tParams);
            }
            else if (argTypes.Length > 0)
            {
                string[] strArray = new string[argTypes.Length];

                for (int nX = 0; nX < argTypes.Length; ++nX)
                    strArray[nX] = argTypes[nX].Name;

                UnityEngine.Debug.LogError("Brak statycznej metody -> " + strClassName + " -> " + strMethodName + "(" + string.Join(",", strArray, 0, strArray.Length) + ")");
            }
            else
            {
                UnityEngine.Debug.LogError("Brak statycznej metody -> " + strClassName + " -> " + strMethodName + "(void)");
            }
        }
        else
        {
            UnityEngine.Debug.LogError("Nieprawidlowa klasa -> " + strClassName);
        }
    }

    //*******************************************************************
    //*******************************************************************
    //*******************************************************************
    public static float Angle(Vector3 from, Vector3 to)
    {
        // The sign comes from the Y of the cross product, giving a signed angle around the up
        // axis. From (1,0,0) to (0,0,1) the cross Y is -1, so the result is -90; parallel vectors
        // come out positive.
        return Vector3.Angle(to, from) * (Vector3.Cross(from, to).y < 0 ? -1f : 1f);
    }

    //*******************************************************************
    //*******************************************************************
    //*******************************************************************
    public static bool Approximately(float a, float b, float epsilon)
    {
        // The comparison is strict, so a difference equal to epsilon is not approximate and
        // epsilon 0 never matches.
        return Mathf.Abs(a - b) < epsilon;
    }

    //*******************************************************************
    //*******************************************************************
    //*******************************************************************
    public static float Lerp(float a, float b, float t)
    {
        // t is not clamped: a=0, b=10, t=2 gives 20.
        return (1.0f - t) * a + b * t;
    }

    //*******************************************************************
    //*******************************************************************
    //*******************************************************************
    public static float Slerp(float a, float b, float t)
    {
        // Ease-out curve: t=0.5 gives sin(pi/4)=0.707, so 0..10 yields about 7.07; Mathf.Lerp then
        // clamps to [0,1].
        float fSlerpT = Mathf.Sin(t * (float)Math.PI / 2);
        return Mathf.Lerp(a, b, fSlerpT);
    }

    /// <summary>
    /// Wrapper for GameObject.Find that throws an exception if the object isn't found.
    /// </summary>
    public static GameObject Find(string name)
    {
        // GameObject.Find returns only active objects, so an inactive one also throws here.
        GameObject tObject = GameObject.Find(name);
        if (tObject == null)
        {
            throw new Exception("Brakuje obiektu: " + name);
        }
        return tObject;
    }

    /// <summary>
    /// Wrapper for FindObjectOfType that throws an exception if the object isn't found.
    /// </summary>
    public static Component FindObjectOfType(Type type)
    {
        UnityEngine.Object tFound = UnityEngine.Object.FindObjectOfType(type);
        // Unity's overloaded null check also treats destroyed objects as missing.
        if (tFound == null)
        {
            throw new MissingComponentException("Brakuje obiektu o typie " + type.Name);
        }
        return (Component)tFound;
    }


    /// <summary>
    /// Wrapper for GameObject.FindWithTag that throws an exception if the object isn't found.
    /// </summary>
    public static GameObject FindGameObjectWithTag(string tag)
    {
        GameObject tObject = GameObject.FindWithTag(tag);

        if (tObject == null)
        {
            throw new MissingComponentException("Brakuje obiektu o tagu " + tag);
        }

        return tObject;
    }


    //*******************************************************************
    //*******************************************************************
    //*******************************************************************
    public static string GetFileName(string strFileName)
    {
        if (!string.IsNullOrEmpty(strFileName))
        {
            // remove paths
            int nIndex = strFileName.LastIndexOf('/');
            if (nIndex >= 0)
            {
                // Only '/' is treated as a separator. Example: "a/b/c.tar.gz" becomes "c.tar"
                // after the last dot is cut below.
                strFileName = strFileName.Remove(0, nIndex + 1);
            }

            // remove extensions
            nIndex = strFileName.LastIndexOf('.');
            if (nIndex >= 0)
            {
                strFileName = strFileName.Remove(nIndex, strFileName.Length - nIndex);
            }
        }
        else
        {
            // Null or empty input is logged and returned unchanged.
            UnityEngine.Debug.LogError("Error -> GetFileName -> String is Null or Empty !");
        }

        return strFileName;
    }

    //*******************************************************************
    //*******************************************************************
    //*******************************************************************
    public static string GetFileExtension(string strFileName)
    {
        if (!string.IsNullOrEmpty(strFileName))
        {
            // remove everything up to the extension
            int nIndex = strFileName.LastIndexOf('.');
            if (nIndex >= 0)
            {
                // With no dot the whole string comes back, e.g. "readme" stays "readme".
                strFileName = strFileName.Remove(0, nIndex + 1);
            }
        }
        else
        {
            UnityEngine.Debug.LogError("Error -> GetFileName -> String is Null or Empty !");
        }

        return strFileName;
    }

    //*******************************************************************
    //*******************************************************************
    //*******************************************************************
    /// <summary>
    /// remove filename
    /// </summary>
    public static string GetFileDir(string strFileName)
    {
        if (!string.IsNullOrEmpty(strFileName))
        {
            // remove paths
            int nIndex = strFileName.LastIndexOf('/');
            if (nIndex >= 0)
            {
                // The trailing slash is dropped: "a/b/c.png" gives "a/b"; a name with no slash
                // gives an empty string.
                strFileName = strFileName.Remove(nIndex, strFileName.Length - nIndex);
            }
            else
            {
                strFileName = string.Empty;
            }
        }
        else
        {
            UnityEngine.Debug.LogError("Error -> GetFileDir -> String is Null or Empty !");
        }

        return strFileName;
    }

    //*******************************************************************
    //*******************************************************************
    //*******************************************************************
    public static string GetResourceFilePath(string strFileName)
    {
        if (!string.IsNullOrEmpty(strFileName))
        {
            // remove paths
            if (strFileName.Contains("Assets/Resources/"))
            {
                // Turns "Assets/Resources/Sprites/x.png" into "Sprites/x", the relative path
                // without extension that Resources.Load takes.
                strFileName = strFileName.Substring(strFileName.IndexOf("Assets/Resources/") + "Assets/Resources/".Length);
            }

            // remove extensions
            int nIndex = strFileName.LastIndexOf('.');
            if (nIndex >= 0)
            {
                strFileName = strFileName.Remove(nIndex, strFileName.Length - nIndex);
            }
        }
        else
        {
            UnityEngine.Debug.LogError("Error -> GetFileDir -> String is Null or Empty !");
        }

        return strFileName;
    }

    //***
    //*******************************************************************
    public static TimeSpan GetPassedTimeSinceLastTime(string strTimeID)
    {
        // Pobieram ostatnia date
        CultureInfo cUS = new CultureInfo("en-US");
        // A missing key defaults to now, so the first call yields about zero; en-US is used for
        // both saving and parsing so the device culture cannot change the stored format.
        string strRawDate = PlayerPrefs.GetString(strTimeID, DateTime.Now.ToString(cUS.DateTimeFormat));
        DateTime tOnlineDate;

        // Funkcja parsujace czasy
        try
        {
            tOnlineDate = DateTime.Parse(strRawDate, cUS);
            DateTime tNowDate = DateTime.Now;

            // Bedzie to zwracane
            TimeSpan tTimeOfget = tNowDate.Subtract(tOnlineDate);

            return tTimeOfget;
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogWarning("Nie udało sie wczytywanie date wyjscia = " + e.Message);
            // An unparsable stored value is reported and counted as no time passed.
            return new TimeSpan(0, 0, 0);
        }
    }

    //*******************************************************************
    public static void SaveTime(string strTimeID, DateTime cDate)
    {
        // Zapisuje date wyjscia z gry
        CultureInfo ci = new CultureInfo("en-US");
        // Must use the same culture as GetPassedTimeSinceLastTime or parsing there fails.
        PlayerPrefs.SetString(strTimeID, cDate.ToString(ci.DateTimeFormat));
    }

    //*******************************************************************
    /// <summary>
    /// Zwraca sciezke danych trwalych aplikacji zakonczona znakiem '/'
    /// </summary>
    /// <returns></returns>
    //*******************************************************************
    public static string GetMasterPath()
    {
        string strPath = Application.persistentDataPath + "/";
        return strPath;
    }

    //*******************************************************************
    //*******************************************************************
    //*******************************************************************
    /// <summary>
    /// Renders the camera into a texture of the given size,
    /// http://answers.unity3d.com/questions/377997/export-png-using-unity-screenshot.html
    /// </summary>
    public static Texture2D GetScreenShot(Camera coCamera, int nWidth, int nHeight, int nDepthBuffer)
    {
        // The Render Texture in RenderTexture.active is the one that will be read by ReadPixels.
        RenderTexture tRenderTexture = RenderTexture.GetTemporary(nWidth, nHeight, nDepthBuffer);

        // ReadPixels reads from RenderTexture.active, so this must be set before reading.
        RenderTexture.active = tRenderTexture;

        // This is the camera you want to capture
        coCamera.targetTexture = tRenderTexture;

        // The camera aspect is recomputed when the target size differs from the screen, otherwise
        // the image would be stretched.
        if (nWidth != Screen.width || nHeight != Screen.height)
            coCamera.ResetAspect();

        coCamera.Render();

        // Map the RenderTexture from the GPU to a Texxture2D readable on the CPU
        Texture2D cResultTexture = new Texture2D(tRenderTexture.width, tRenderTexture.height, TextureFormat.ARGB32, false);

        cResultTexture.ReadPixels(new Rect(0, 0, tRenderTexture.width, tRenderTexture.height), 0, 0);

        // The camera and the active target are cleared before the temporary texture is released,
        // so nothing still points at a released texture.
        coCamera.targetTexture = null;
        RenderTexture.active = null; // "just in case"
        RenderTexture.ReleaseTemporary(tRenderTexture);

        return cResultTexture;
    }


    //*******************************************************************
    /// <summary>
    /// This method is used to open facebook page both in native and browser environment.
    /// </summary>
    /// <param name="strFacebookHttp">Public fb page http link</param>
    /// <param name="strFacebookLink">Local fb link</param>
    //*******************************************************************
    public static void OpenFacebookPage(string strFacebookHttp, string strFacebookLink)
    {
        // try to open native facebook app
        Application.OpenURL(strFacebookLink);

        // if the game is not paused within a second, this means that native app didn't open:
        // open browser facebook page then
        new GameObject("OpenURLFallback").AddComponent<IDUtils.UtilEtcetera.OpenURLFallback>().m_strUrl = strFacebookHttp;
    }

    //*******************************************************************
    //*******************************************************************
    public static bool IsMinOSVersion(float fMinOSVersion)
    {
        return false;
    }
}
