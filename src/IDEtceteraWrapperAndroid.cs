/*
 * Implements the facade's calls on Android through the EtceteraAndroid plugin and Java interop.
 * Some calls do nothing or return fixed results. Image sharing writes a file under
 * persistentDataPath, stores its path in PlayerPrefs under "ShareImgPath" and opens the native
 * share intent. EvShareCompleted later deletes the file at that stored path. Screenshot sharing is
 * asynchronous: a temporary WaitForFile object polls each frame until the capture exists, then
 * shares it.
 */
using UnityEngine;
using System;

public class IDEtceteraWrapperAndroid
{
	public static void	ShowAlertWithTitleMessageAndButtons(string title, string message, string[] buttons)
	{
		// Exactly one button gives a single-button alert; otherwise the first two are used, so
		// extra buttons are dropped and an empty array throws IndexOutOfRangeException.
		if (buttons.Length == 1)
		{
			EtceteraAndroid.showAlert(title, message, buttons[0]);
		}
		else
		{
			EtceteraAndroid.showAlert(title, message, buttons[0], buttons[1]);
		}
	}

	public static void	AddAlertDelegate(Action<string> delegateFunction)
	{
		// Removing first makes adding idempotent: a delegate added twice is still invoked once per
		// click.
		EtceteraAndroidManager.alertButtonClickedEvent -= delegateFunction;
		EtceteraAndroidManager.alertButtonClickedEvent += delegateFunction;
	}

	public static void	RemoveAlertDelegate(Action<string> delegateFunction)
	{
		EtceteraAndroidManager.alertButtonClickedEvent -= delegateFunction;
	}

	public static void	SaveImageToPhotoAlbum(string strFilePath, string strFileName, string strAlbumName)
	{
	}

	public static bool	IsAppInNotificationCenter()
	{
		return false;
	}
	
	public static void	AskForReview(int nLaunchAppCount, float fHoursUntilFirstPrompt, float fHoursBetweenPrompts, string strTitle, string strMessage, string striTunesAppId, bool bIsAmazonAppStore)
	{
		// The hour values are truncated to int, e.g. 1.9 becomes 1 and 0.5 becomes 0; the iTunes
		// id is not passed on.
		EtceteraAndroid.askForReview(nLaunchAppCount, (int)fHoursUntilFirstPrompt, (int)fHoursBetweenPrompts, strTitle, strMessage, bIsAmazonAppStore);
	}

	public static void	AskForReview(string strTitle, string strMessage, string striTunesAppId, bool bIsAmazonAppStore)
	{
		EtceteraAndroid.askForReviewNow(strTitle, strMessage, bIsAmazonAppStore);
	}

	public static void	ShowActivityView(string strMessage, string strTitle = "")
	{
		EtceteraAndroid.showProgressDialog(strTitle, strMessage);
	}
	
	public static void	HideActivityView()
	{
		EtceteraAndroid.hideProgressDialog();
	}

	public static string GetCountryCode()
	{
		string countryCode = string.Empty;

		try
		{
			// Walks UnityPlayer.currentActivity, then getResources, getConfiguration and locale,
			// and finally calls getCountry.
			using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					using (AndroidJavaObject resources = currentActivity.Call<AndroidJavaObject>("getResources"))
					{
						using (AndroidJavaObject configuration = resources.Call<AndroidJavaObject>("getConfiguration")) 
						{
							AndroidJavaObject locale = configuration.Get<AndroidJavaObject>("locale");
							countryCode = locale.Call<string>("getCountry");
						}
					}
				}
			}
		}
		catch(Exception e)
		{
			// Any interop failure is logged and produces an empty country code.
			countryCode = string.Empty;
			Debug.LogError ("GetCountryCode -> Error = " + e.Message);
		}

		return countryCode;
	}

	public static bool	IsMetricSystem()
	{
		string cc = GetCountryCode();
		// Only the exact code "US" counts as non-metric, so an empty code from a failed lookup is
		// treated as metric.
		if (cc == "US")
		{
			return false;
		}
		return true;
	}

	public static void	ShowEmailComposer(string toAddress, string subject, string text, bool isHTML)
	{
		EtceteraAndroid.showEmailComposer(toAddress, subject, text, isHTML);
	}

	public static void	ShareImage(string strFileName, Texture2D coTexture2D, string strAlbumName, string strTitle, string strSubject, string strText, System.Action actionCanceled, System.Action<string> actionCompleted)
	{
		try 
		{
			byte[] bytes = coTexture2D.EncodeToPNG();
			string strPath = Application.persistentDataPath + "/" + strFileName;
			// FileMode.Create overwrites a file of the same name, and the stream is closed before
			// sharing so the full PNG is on disk.
			System.IO.FileStream file = new System.IO.FileStream(strPath, System.IO.FileMode.Create, System.IO.FileAccess.Write);
			file.Write(bytes, 0, bytes.Length);
			file.Close();
			
			ShareImage(strPath, strAlbumName, strTitle, strSubject, strText, actionCanceled, actionCompleted);
		}
		catch (System.Exception ex) 
		{
			Debug.LogError(ex);
			IDEtceteraWrapper.ShowAlertWithTitleMessageAndButtons("Error!", "Could not save picture!", new string[]{"OK"});
		}
	}
	
	public static void	ShareScreenshot(string strFileName, string strAlbumName, string strTitle, string strSubject, string strText, System.Action actionCanceled = null, System.Action<string> actionCompleted = null)
	{
		try
		{
			// Relies on CaptureScreenshot writing a relative name into persistentDataPath at the end
			// of the frame; an older file of that name is removed and sharing waits for the new one.
			string strPath = Application.persistentDataPath + "/" + strFileName;
			// File.Delete does not throw when the file is absent, so the first share with a given
			// name proceeds normally.
			System.IO.File.Delete(strPath);
			Application.CaptureScreenshot(strFileName);
			
			WaitForFile coWaitForFile = new GameObject("ShareScreenshot").AddComponent<WaitForFile>();
			// Both fields are set in this same call, before the new component's first Update can
			// run.
			coWaitForFile.m_strPath = strPath;
			coWaitForFile.m_actionDone = () => ShareImage(strPath, strAlbumName, strTitle, strSubject, strText, actionCanceled, actionCompleted);
		}
		catch (System.Exception ex) 
		{
			Debug.LogError(ex);
			IDEtceteraWrapper.ShowAlertWithTitleMessageAndButtons("Error!", "Could not save picture!", new string[]{"OK"});
		}
	}

	private static void	ShareImage(string strPath, string strAlbumName, string strTitle, string strSubject, string strText, System.Action actionCanceled = null, System.Action<string> actionCompleted = null)
	{
		try
		{
			// Stored so EvShareCompleted, a static handler with no other state, can find and
			// delete the shared file.
			PlayerPrefs.SetString("ShareImgPath", strPath);

			EtceteraAndroid.shareWithNativeShareIntent(strText, strSubject, strTitle, strPath);
		}
		catch (System.Exception ex) 
		{
			Debug.LogError(ex);
			IDEtceteraWrapper.ShowAlertWithTitleMessageAndButtons("Error!", "Could not save picture!", new string[]{"OK"});
		}
	}
	
	/// <summary>
	/// Calls its action once the file at its path exists, then removes itself.
	/// </summary>
	private class WaitForFile : MonoBehaviour
	{
		public string m_strPath;
		public System.Action m_actionDone;

		private void Update()
		{
			if (System.IO.File.Exists(m_strPath))
			{
				// The action runs once; Destroy then removes the object so polling stops.
				m_actionDone();
				Destroy(gameObject);
			}
		}
	}
	
	private static void	EvShareCanceled()
	{
		// Cancelling takes the same cleanup path as completion.
		EvShareCompleted("Canceled");
	}
	
	private static void	EvShareCompleted(string strType)
	{
		string strPath = PlayerPrefs.GetString("ShareImgPath", string.Empty);

		// An empty stored path means nothing to delete. The key is not cleared here, so it stays
		// until the next share overwrites it.
		if (strPath != string.Empty)
		{
			try
			{
				System.IO.File.Delete(strPath);
			}
			catch (System.Exception ex)
			{
				UnityEngine.Debug.LogError("EvShareCompleted: Nie udalo sie usunac pliku " + strPath + "\n" + ex.Message);
			}
		}
	}
}
