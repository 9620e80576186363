/*
 * Passes alert dialogs, alert-button callbacks and review prompts through to the EtceteraAndroid
 * plugin.
 */
using UnityEngine;
using System;

public class EtceteraWrapper : MonoBehaviour
{
	public static void showAlertWithTitleMessageAndButtons( string title, string message, string[] buttons )
	{
		// A single entry gives a one-button alert; otherwise the first two entries are used.
		if( buttons.Length == 1 )
		{
			EtceteraAndroid.showAlert( title, message, buttons[0] );
		}
		else
		{
			// trim it down to only two buttons until we support this
			EtceteraAndroid.showAlert( title, message, buttons[0], buttons[1] );
		}
	}
	
	
	/// <summary>
	/// Callers should remove the same delegate with RemoveAlertDelegate, or the static event keeps
	/// it referenced.
	/// </summary>
	public static void AddAlertDelegate (Action<string> delegateFunction)
	{
		// Listen to delegates
		EtceteraAndroidManager.alertButtonClickedEvent += delegateFunction;
	}
	
	public static void RemoveAlertDelegate (Action<string> delegateFunction)
	{
		EtceteraAndroidManager.alertButtonClickedEvent -= delegateFunction;
	}
	
	/// <summary>
	/// Leaves the prompt to the plugin's launch-count and hour thresholds; striTunesAppId is not
	/// forwarded.
	/// </summary>
	public static void AskForReview (int nLaunchAppCount, int nHoursToFirstPrompts, int nHoursBetweenPrompts, string strTitle, string strMessage, string striTunesAppId, bool bIsAmazonAppStore)
	{
		EtceteraAndroid.askForReview (nLaunchAppCount, nHoursToFirstPrompts, nHoursBetweenPrompts, strTitle, strMessage, bIsAmazonAppStore);
	}
	
	/// <summary>
	/// Asks for the review at once, with no thresholds.
	/// </summary>
	public static void AskForReview (string strTitle, string strMessage, string striTunesAppId, bool bIsAmazonAppStore)
	{
		EtceteraAndroid.askForReviewNow (strTitle, strMessage, bIsAmazonAppStore);
	}

}
