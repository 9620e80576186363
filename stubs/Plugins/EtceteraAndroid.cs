// Stand-in for Prime31's Etcetera plugin (Android): alerts, toasts, review prompts, progress dialog, email and share
// are printed; the answer to an alert comes from the driver through EtceteraStandIn.
using System;
using UnityEngine;

public static class EtceteraAndroid
{
	static int m_nReviewLaunches;
	static DateTime m_tFirstReviewCall;
	static DateTime m_tLastReviewPrompt;

	public static void showAlert(string _Title, string _Message, string _PositiveButton)
	{
		EtceteraStandIn.Open(_Title, _Message, new string[] { _PositiveButton });
	}

	public static void showAlert(string _Title, string _Message, string _PositiveButton, string _NegativeButton)
	{
		EtceteraStandIn.Open(_Title, _Message, new string[] { _PositiveButton, _NegativeButton });
	}

	public static void showToast(string _Text, bool _UseShortDuration)
	{
		// _UseShortDuration is not used here, unlike the plugin, where the flag picks a short or a
		// long native toast.
		Debug.Log("[Toast] " + _Text);
	}

	// Counts the calls as launches; the prompt shows once the launches and hours are reached, then again after the hours between prompts.
	public static void askForReview(int _LaunchesUntilPrompt, int _HoursUntilFirstPrompt, int _HoursBetweenPrompts, string _Title, string _Message, bool _IsAmazonAppStore)
	{
		DateTime tNow = DateTime.UtcNow;
		if (m_nReviewLaunches++ == 0) m_tFirstReviewCall = tNow;
		if (m_nReviewLaunches < _LaunchesUntilPrompt || (tNow - m_tFirstReviewCall).TotalHours < _HoursUntilFirstPrompt) return;
		if (m_tLastReviewPrompt != default(DateTime) && (tNow - m_tLastReviewPrompt).TotalHours < _HoursBetweenPrompts) return;
		askForReviewNow(_Title, _Message, _IsAmazonAppStore);
	}

	public static void askForReviewNow(string _Title, string _Message, bool _IsAmazonAppStore)
	{
		m_tLastReviewPrompt = DateTime.UtcNow;
		Debug.Log("[Review] " + _Title + ": " + _Message + (_IsAmazonAppStore ? " (Amazon Appstore)" : " (Google Play)"));
	}

	public static void showProgressDialog(string _Title, string _Message)
	{
		Debug.Log("[Progress] " + _Title + ": " + _Message);
	}

	public static void hideProgressDialog()
	{
		Debug.Log("[Progress] hidden");
	}

	public static void showEmailComposer(string _ToAddress, string _Subject, string _Text, bool _IsHTML)
	{
		Debug.Log("[Email] to " + _ToAddress + ": " + _Subject + (_IsHTML ? " (html)" : "") + "\n" + _Text);
	}

	public static void shareWithNativeShareIntent(string _Text, string _Subject, string _ChooserText, string _FullPathToImage)
	{
		Debug.Log("[Share] " + _ChooserText + ": " + _Subject + " - " + _Text + (string.IsNullOrEmpty(_FullPathToImage) ? "" : " [" + _FullPathToImage + "]"));
	}
}

public static class EtceteraAndroidManager
{
	public static event Action<string> alertButtonClickedEvent;

	internal static void OnAlertButtonClicked(string _Text) { if (alertButtonClickedEvent != null) alertButtonClickedEvent(_Text); }
}
