// The start: does the host's part. It registers the scene builders, loads "TitleScreen", and runs
// frames as the typed commands (one a line, see README) ask; after each it prints the loaded scene
// and the open dialogs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] _Args)
	{
		string sData = Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-player");
		Start(sData);
		string sLine;
		while (!Driver.QuitRequested && (sLine = Console.ReadLine()) != null)
		{
			if (sLine.Trim().Length == 0)
				continue;
			Console.WriteLine(Command(sLine.Trim()));
		}
		if (!Driver.QuitRequested)
			Application.Quit();
		return 0;
	}

	public static void Start(string _DataPath)
	{
		Driver.Reset(_DataPath);
		Server.Start(Path.Combine(_DataPath, "server"));
		Scenes.Register();
		Driver.LoadScene("TitleScreen");
	}

	// Runs one typed command and returns the state line.
	public static string Command(string _Line)
	{
		string[] vWords = _Line.Split(new char[] { ' ' }, 2);
		string sArgument = vWords.Length > 1 ? vWords[1].Trim() : "";
		switch (vWords[0])
		{
			case "tap":
				if (!Press(sArgument))
					return "no such point: " + sArgument;
				Driver.Step();
				Driver.TouchUp();
				Driver.Steps(3);
				break;
			case "down":
				if (!Press(sArgument))
					return "no such point: " + sArgument;
				Driver.Steps(2);
				break;
			case "move":
				Vector2 vPoint;
				if (!Point(sArgument, out vPoint))
					return "no such point: " + sArgument;
				Driver.TouchMove(vPoint);
				Driver.Steps(2);
				break;
			case "up":
				Driver.TouchUp();
				Driver.Steps(2);
				break;
			case "key":
				Driver.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), sArgument, true));
				Driver.Steps(3);
				break;
			case "type":
				Driver.TypeText(sArgument);
				Driver.Steps(2);
				break;
			case "button":
				if (!EtceteraStandIn.PressButton(sArgument))
					return "no such button: " + sArgument;
				Driver.Steps(2);
				break;
			case "wait":
				Driver.Run(float.Parse(sArgument, CultureInfo.InvariantCulture));
				break;
			case "quit":
				Application.Quit();
				break;
			default:
				return "unknown command: " + vWords[0];
		}
		return State();
	}

	private static bool Press(string _Argument)
	{
		Vector2 vPoint;
		if (!Point(_Argument, out vPoint))
			return false;
		Driver.TouchDown(vPoint);
		return true;
	}

	// "X Y" in screen pixels, or the screen point of a named object's collider (or position) seen by
	// the first camera whose ray from that point reaches it.
	public static bool Point(string _Argument, out Vector2 _Point)
	{
		_Point = Vector2.zero;
		string[] vParts = _Argument.Split(' ');
		float fX, fY;
		if (vParts.Length == 2 && float.TryParse(vParts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out fX) && float.TryParse(vParts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out fY))
		{
			_Point = new Vector2(fX, fY);
			return true;
		}
		GameObject coTarget = null;
		foreach (GameObject coObject in UnityEngine.Object.FindObjectsOfType<GameObject>())
			if (coObject.name == _Argument && (coTarget == null || coObject.GetComponent<Collider>() != null))
				coTarget = coObject;
		if (coTarget == null)
			return false;
		Collider coCollider = coTarget.GetComponent<Collider>();
		Vector3 vWorld = coCollider != null ? coCollider.bounds.center : coTarget.transform.position;
		List<Camera> vCameras = new List<Camera>(UnityEngine.Object.FindObjectsOfType<Camera>());
		vCameras.Sort((a, b) => b.depth.CompareTo(a.depth));
		foreach (Camera coCamera in vCameras)
		{
			if (!coCamera.enabled)
				continue;
			Vector3 vScreen = coCamera.WorldToScreenPoint(vWorld);
			RaycastHit coHit;
			if (coCollider == null || coCollider.Raycast(coCamera.ScreenPointToRay(vScreen), out coHit, Mathf.Infinity))
			{
				_Point = new Vector2(vScreen.x, vScreen.y);
				return true;
			}
		}
		return false;
	}

	// The loaded scene, the open dialogs, an open native alert and the on-screen keyboard.
	public static string State()
	{
		List<string> vOpen = new List<string>();
		foreach (TDialog coDialog in UnityEngine.Object.FindObjectsOfType<TDialog>())
			if (coDialog.Visible)
				vOpen.Add(coDialog.name);
		string sState = "scene: " + Application.loadedLevelName + " | dialogs: " + string.Join(", ", vOpen);
		if (EtceteraStandIn.OpenAlertButtons != null)
			sState += " | alert: " + EtceteraStandIn.OpenAlertTitle + " [" + string.Join("] [", EtceteraStandIn.OpenAlertButtons) + "]";
		return sState;
	}
}
