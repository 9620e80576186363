// Stand-in control for Prime31's Etcetera plugin: the open native alert and the driver's answer to it.
using System;
using UnityEngine;

public static class EtceteraStandIn
{
	// Null when no alert is open.
	public static string[] OpenAlertButtons { get; private set; }
	public static string OpenAlertTitle { get; private set; }

	// A new alert replaces the open one.
	internal static void Open(string _Title, string _Message, string[] _Buttons)
	{
		OpenAlertTitle = _Title;
		OpenAlertButtons = _Buttons;
		string sButtons = "";
		foreach (string sButton in _Buttons) sButtons += " [" + sButton + "]";
		Debug.Log("[Alert] " + _Title + ": " + _Message + sButtons);
	}

	// Closes the alert; the button's text is raised on the next frame.
	public static bool PressButton(string _Text)
	{
		if (OpenAlertButtons == null || Array.IndexOf(OpenAlertButtons, _Text) < 0) return false;
		OpenAlertButtons = null;
		OpenAlertTitle = null;
		Debug.Log("[Alert] pressed [" + _Text + "]");
		Driver.Post(() => EtceteraAndroidManager.OnAlertButtonClicked(_Text));
		return true;
	}
}
