/*
 * Static facade over native helpers for alerts, review prompts, progress dialogs, sharing, email
 * and locale, forwarding each call to IDEtceteraWrapperAndroid. It also caches whether the device
 * uses metric or imperial units. That value is computed lazily on first access from the country
 * code, and a unit label and a distance multiplier are derived from it.
 */
using UnityEngine;
using System;

public static class IDEtceteraWrapper
{
	public static void					ShowAlertWithTitleMessageAndButtons(string title, string message, string[] buttons)
	{ 
		IDEtceteraWrapperAndroid.ShowAlertWithTitleMessageAndButtons(title, message, buttons);
	}

	public static void					AddAlertDelegate(Action<string> delegateFunction)
	{
		// The Android side removes before adding, so registering the same delegate twice leaves a
		// single subscription.
		IDEtceteraWrapperAndroid.AddAlertDelegate(delegateFunction);
	}

	public static void					RemoveAlertDelegate(Action<string> delegateFunction)
	{
		IDEtceteraWrapperAndroid.RemoveAlertDelegate(delegateFunction);
	}

	public static void					SaveImageToPhotoAlbum(string strFilePath, string strFileName, string strAlbumName)
	{
		IDEtceteraWrapperAndroid.SaveImageToPhotoAlbum(strFilePath, strFileName, strAlbumName);
	}

	public static bool					IsAppInNotificationCenter()
	{
		return IDEtceteraWrapperAndroid.IsAppInNotificationCenter();
	}

	public static void					AskForReview(int nLaunchAppCount, float fHoursUntilFirstPrompt, float fHoursBetweenPrompts, string strTitle, string strMessage, string striTunesAppId, bool bIsAmazonAppStore)
	{
		IDEtceteraWrapperAndroid.AskForReview(nLaunchAppCount, fHoursUntilFirstPrompt, fHoursBetweenPrompts, strTitle, strMessage, striTunesAppId, bIsAmazonAppStore);
	}

	public static void					AskForReview(string strTitle, string strMessage, string striTunesAppId, bool bIsAmazonAppStore)
	{
		IDEtceteraWrapperAndroid.AskForReview(strTitle, strMessage, striTunesAppId, bIsAmazonAppStore);
	}

	public static void					ShowActivityView(string strMessage, string strTitle = "")
	{
		// The Android side passes these to the progress dialog with the title first.
		IDEtceteraWrapperAndroid.ShowActivityView(strMessage, strTitle);
	}
	
	public static void					HideActivityView()
	{
		IDEtceteraWrapperAndroid.HideActivityView();
	}

	public static string				GetCountryCode()
	{
		return IDEtceteraWrapperAndroid.GetCountryCode();
	}

	public static bool					IsMetricSystem()
	{
		return IDEtceteraWrapperAndroid.IsMetricSystem();
	}

	public static void					ShowEmailComposer(string toAddress, string subject, string text, bool isHTML)
	{
		IDEtceteraWrapperAndroid.ShowEmailComposer(toAddress, subject, text, isHTML);
	}

	public static void					ShareImage(string strFileName, Texture2D coTexture2D, string strAlbumName, string strTitle, string strSubject, string strText, System.Action actionCanceled, System.Action<string> actionCompleted)
	{
		IDEtceteraWrapperAndroid.ShareImage(strFileName, coTexture2D, strAlbumName, strTitle, strSubject, strText, actionCanceled, actionCompleted);
	}

	public static void					ShareScreenshot(string strFileName, string strAlbumName, string strTitle, string strSubject, string strText, System.Action actionCanceled = null, System.Action<string> actionCompleted = null)
	{
		IDEtceteraWrapperAndroid.ShareScreenshot(strFileName, strAlbumName, strTitle, strSubject, strText, actionCanceled, actionCompleted);
	}

	public enum ESystemUnits
	{
		Unknown,
		Metric,
		Imperial,
	}

	/// <summary>
	/// Unknown means not yet computed; IsMetricSystem never yields Unknown, so the country lookup
	/// runs at most once per class lifetime.
	/// </summary>
	private static ESystemUnits			m_eSystemUnits = ESystemUnits.Unknown;

	public static ESystemUnits			SystemUnits			{ get { if (m_eSystemUnits == ESystemUnits.Unknown) { m_eSystemUnits = IsMetricSystem() ? ESystemUnits.Metric : ESystemUnits.Imperial; } return m_eSystemUnits; } }
	/// <summary>
	/// Any value other than Imperial, metric included, yields "km".
	/// </summary>
	public static string				SystemUnitsName		{ get { return SystemUnits == ESystemUnits.Imperial ? "mi" : "km"; } }
	/// <summary>
	/// Worked values: imperial gives 0.6215 × 0.05 = 0.031075, metric gives 1 × 0.05 = 0.05.
	/// </summary>
	public static float					SystemUnitsMultiplier		{ get { return (SystemUnits == ESystemUnits.Imperial ? 0.6215f : 1f) * 0.05f; } }
}
