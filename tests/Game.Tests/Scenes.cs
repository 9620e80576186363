using System;
using System.IO;
using System.Reflection;
using UnityEngine;

// Starts each test afresh: a new persistentDataPath, an empty scene, quiet logs.
public abstract class GameTest : IDisposable
{
	protected readonly string m_sDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Driver.EchoLog = false;
		Driver.Reset(m_sDataPath);
		Fresh();
	}

	// The plugin stand-ins, the input lock and the cloud wrapper keep static state, as one run of the game
	// does: each test starts a new run.
	private static void Fresh()
	{
		GoogleIABStandIn.Reset();
		Prime31.PlayGameServicesStandIn.Reset();
		GameInput.IsActive = true;
		IDCloudWrapper.ClearDownloadedCloudData();
		foreach (FieldInfo coField in typeof(IDCloudWrapperAndroid).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
			if (coField.FieldType == typeof(bool) || coField.FieldType == typeof(byte[]))
				coField.SetValue(null, coField.FieldType == typeof(bool) ? (object)false : null);
	}

	// The start, run until the main menu shows.
	protected void StartToMenu()
	{
		Program.Start(m_sDataPath);
		Program.Command("wait 7");
		Xunit.Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	protected static bool Visible(string _Dialog) { return DialogManager.singleton.IsDialogVisible(_Dialog); }

	public void Dispose()
	{
		Driver.Reset(m_sDataPath);
		Fresh();
		Directory.Delete(m_sDataPath, true);
	}
}
