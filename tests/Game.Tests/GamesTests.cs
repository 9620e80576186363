/*
 * Exercises Play Games sign-in, cloud save, achievements, leaderboards, friends and avatars
 * through PlayGameServicesStandIn. Services simulates one install by resetting the driver to its
 * own folder while pointing the service data at a shared folder. Two installs therefore act like
 * two devices on one account. Results are read through IDGameCenterWrapper.singleton, its static
 * events (unsubscribed in finally) and Driver.Log; the avatar test also runs a local HTTP server
 * on a background thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using Prime31;
using UnityEngine;
using Xunit;

// Play Games through the sign-in stand-in: sign-in from the menu, cloud save, achievements, leaderboards, friends and avatars.
public class GamesTests : GameTest
{
	/// <summary>
	/// Game-side names; the service side reports them under the IDs checked below.
	/// </summary>
	private const string BOARD = "Test_GlobalHS";
	private const string ACH = "TEST_ACH";

	private static IDGameCenterWrapper Games { get { return IDGameCenterWrapper.singleton; } }
	private static bool Logged(string _Line) { return Driver.Log.Exists(s => s.Contains(_Line)); }

	// A run of the services alone in a test's scene, signed in silently, with the service's data in a shared folder.
	private void Services(string _Install)
	{
		// Per-install folder, so prefs and files stay separate between installs.
		Driver.Reset(Path.Combine(m_sDataPath, _Install));
		PlayGameServicesStandIn.Folder = Path.Combine(m_sDataPath, "service");
		Driver.Build(() => Build.Obj("Services", null).AddComponent<IDGameCenterWrapperAndroid>());
		// Three frames for the silent sign-in to finish before the check.
		Driver.Steps(3);
		Assert.True(Games.IsLoggedIn);
	}

	private static bool LoginOn()
	{
		Transform coLogin = UnityEngine.Object.FindObjectOfType<DialogMainMenu>()._BtnLogin;
		// The On and Off children must never be shown together or both hidden.
		Assert.NotEqual(coLogin.Find("On").gameObject.activeSelf, coLogin.Find("Off").gameObject.activeSelf);
		return coLogin.Find("On").gameObject.activeSelf;
	}

	[Fact]
	public void SignInAndOutFromTheMenu()
	{
		List<string> vEvents = new List<string>();
		Action EvIn = () => vEvents.Add("in"), EvOut = () => vEvents.Add("out");
		IDGameCenterWrapper.EventLogInSuccess += EvIn;
		IDGameCenterWrapper.EventLogOutSuccess += EvOut;
		try
		{
			Program.Start(m_sDataPath);
			Program.Command("wait 7");
			Assert.True(Games.IsLoggedIn);
			Assert.Equal("local_player", Games.PlayerIdentifier);
			Assert.True(IDGameCenterWrapper.HasLoggedToGC);
			Assert.True(LoginOn());
			vEvents.Clear();
			// Signing out takes effect within the tap: the state, the event and the button all
			// change.
			Program.Command("tap BtnLogin");
			Assert.False(Games.IsLoggedIn);
			Assert.Equal("out", vEvents[0]);
			Assert.False(LoginOn());
			Program.Command("tap BtnLogin");
			Assert.True(Games.IsLoggedIn);
			Assert.Equal("in", vEvents[vEvents.Count - 1]);
			Assert.True(LoginOn());

			// Signed out by the player, the next start does not sign in.
			Program.Command("tap BtnLogin");
			Program.Command("quit");
			// The player's sign-out is remembered, so this start stays signed out.
			Program.Start(m_sDataPath);
			Program.Command("wait 7");
			Assert.False(Games.IsLoggedIn);
			Assert.False(LoginOn());
		}
		finally
		{
			IDGameCenterWrapper.EventLogInSuccess -= EvIn;
			IDGameCenterWrapper.EventLogOutSuccess -= EvOut;
		}
	}

	[Fact]
	public void CloudSnapshotMergesIntoAFreshInstall()
	{
		string sCloud = Path.Combine(m_sDataPath, "service"), sSnapshot = Path.Combine(sCloud, "CloudData.snapshot");
		PlayGameServicesStandIn.Folder = sCloud;
		// Saved before the first start, so these values go into the first snapshot; with no
		// IAP_INITIALIZED, the first-run unlock seen in the billing tests also applies here.
		PlayerPrefs.SetFloat("PlayedTime", 321.5f);
		PlayerPrefs.SetInt("CrystalsEnabled", 1);
		PlayerPrefs.Save();
		Program.Start(m_sDataPath);
		Program.Command("wait 7");
		// The snapshot is UTF-16 text.
		Assert.Contains("\"PlayedTime\"", System.Text.Encoding.Unicode.GetString(File.ReadAllBytes(sSnapshot)));

		// Unchanged data is not sent again; changed data is.
		File.Delete(sSnapshot);
		IDCloudManager.singleton.SendDataToCloud();
		Driver.Steps(2);
		// The data is the same as last sent, so nothing is written.
		Assert.False(File.Exists(sSnapshot));
		PlayerPrefs.SetInt("MoonwalkEnabled", 1);
		IDCloudManager.singleton.SendDataToCloud();
		Driver.Steps(2);
		Assert.True(File.Exists(sSnapshot));
		Program.Command("quit");

		// A fresh install signs in with the same snapshot; the bigger value wins.
		string sFresh = Path.Combine(m_sDataPath, "fresh");
		// A separate install folder that shares the same service folder.
		Driver.Reset(sFresh);
		PlayerPrefs.SetFloat("PlayedTime", 900f);
		// Marked initialised, so this install cannot unlock by itself; the unlock checked below
		// comes from the snapshot.
		PlayerPrefsWrapper.SetIntSecure("IAP_INITIALIZED", 1);
		PlayerPrefs.Save();
		Program.Start(sFresh);
		Program.Command("wait 7");
		// 900 beats the snapshot's 321.5.
		Assert.Equal(900f, PlayerPrefs.GetFloat("PlayedTime", 0f));
		Assert.Equal(1, PlayerPrefs.GetInt("CrystalsEnabled", 0));
		Assert.Equal(1, PlayerPrefs.GetInt("MoonwalkEnabled", 0));
		Assert.Equal(1, PlayerPrefsWrapper.GetIntSecure("IAP_SecondStageUnlocked", 0));
		Assert.True(BillingManager.singleton.IAPUnlockedSecondStage);
	}

	[Fact]
	public void ReportedAchievementReadsBackAsProgress()
	{
		Services("first");
		// Progress is given in percent.
		Games.ReportAchievement(ACH, 40f);
		Driver.Steps(2);
		Games.ShowPanelAchievements();
		Assert.True(Logged("[PlayGameServices] Achievements panel shown (1 achievements)"));

		// Another install's first sign-in reads the progress back.
		float fRead = -1f;
		// Records only the tracked achievement.
		Action<string, float> EvInit = (s, f) => { if (s == ACH) fRead = f; };
		IDGameCenterWrapper.EventAchievementInitialized += EvInit;
		// The second install's sign-in raises the initialised event with the stored progress.
		try { Services("second"); }
		finally { IDGameCenterWrapper.EventAchievementInitialized -= EvInit; }
		Assert.InRange(fRead, 39.9f, 40.1f);
		// 40 percent does not count as complete.
		Assert.False(Games.IsAchievementCompleted(ACH));

		// Signed out, the progress is kept on the device and the achievements panel reports it after log-in.
		Games.LogOut();
		// Reported while signed out, so it is only kept on the device.
		Games.ReportAchievement(ACH, 70f);
		Games.ShowPanelAchievements();
		Driver.Steps(3);
		// The service stores progress as a fraction: 70 becomes 0.7.
		Assert.Contains(PlayGameServices.getAllAchievementMetadata(), a => a.achievementId == "ACHIEVEMENT_ID_PLACEHOLDER" && a.progress == 0.7f);
		// Reporting with no value counts as complete at once, even before it is sent.
		Games.ReportAchievement(ACH);
		Assert.True(Games.IsAchievementCompleted(ACH));
		Driver.Steps(2);
		Assert.Contains(PlayGameServices.getAllAchievementMetadata(), a => a.achievementId == "ACHIEVEMENT_ID_PLACEHOLDER" && a.progress == 1f);
	}

	[Fact]
	public void ReportedScoreComesBackAndOfflineScoresAreCached()
	{
		Services("first");
		string sReported = null;
		Action<string> EvReported = s => sReported = s;
		IDGameCenterWrapper.EventReportScoreSuccess += EvReported;
		try { Games.ReportScore(500, BOARD, false); Driver.Steps(2); }
		finally { IDGameCenterWrapper.EventReportScoreSuccess -= EvReported; }
		// The event carries the service-side board ID.
		Assert.Equal("LEADERBOARD_ID_PLACEHOLDER", sReported);
		List<IDGameCenterUserData> vScores = null;
		Games.RetrieveUsersScores(new string[] { Games.PlayerIdentifier }, BOARD, (b, v) => vScores = v, null);
		Driver.Steps(2);
		Assert.Equal(500, Assert.Single(vScores)._Value);
		Assert.Equal("Player", vScores[0]._Alias);
		Games.ShowPanelLeaderboard(BOARD);
		Assert.True(Logged("[PlayGameServices] Leaderboard panel shown: LEADERBOARD_ID_PLACEHOLDER"));

		// Signed out, a score fails and is kept on the device; the leaderboards panel signs in and submits it.
		Games.LogOut();
		// Fails while signed out and is kept on the device.
		Games.ReportScore(800, BOARD, false);
		Games.ShowPanelLeaderboard(BOARD);
		Driver.Steps(3);
		Games.RetrieveUsersScores(new string[] { Games.PlayerIdentifier }, BOARD, (b, v) => vScores = v, null);
		Driver.Steps(2);
		// The panel's sign-in submitted the 800.
		Assert.Equal(800, Assert.Single(vScores)._Value);
		Application.Quit();
		// After the quit, cache slot 0 still holds the board and the score 800.
		Assert.Equal(BOARD, PlayerPrefsWrapper.GetStringSecure("Leaderboard_id0", ""));
		Assert.Equal(800, PlayerPrefsWrapper.GetIntSecure("Leaderboard_val0", 0));
	}

	// The editor's leaderboard files: a bad line drops only itself and a score past the int range reads back.
	[Fact]
	public void EditorLeaderboardFileKeepsItsLinesAndLongScores()
	{
		string sDataPath = Application.dataPath;
		// Editor files go under a dataPath owned by the test; it is restored in finally.
		Application.dataPath = Path.Combine(m_sDataPath, "Assets");
		try
		{
			string sBoard = Path.Combine(Application.dataPath, "#DebugStuff", "GCL_" + BOARD + ".txt");
			Directory.CreateDirectory(Path.GetDirectoryName(sBoard));
			// Each line is ID, alias, score and a fourth field, separated by semicolons; "broken"
			// has none of these.
			File.WriteAllLines(sBoard, new string[] { "p1;Ann;700;1", "broken", "p2;Bob;100;2" });
			// Fixed seed, so the editor simulation behaves the same on every run.
			UnityEngine.Random.seed = 1;
			Driver.Build(() => Build.Obj("Services", null).AddComponent<IDGameCenterWrapperEditor>());
			Games.LogIn();
			Driver.Run(1f);
			Assert.True(Games.IsLoggedIn);
			// 5000000000 is above the int maximum of 2147483647.
			Games.ReportScore(5000000000L, BOARD, false);
			Driver.Run(1f);
			List<IDGameCenterUserData> vScores = null;
			Games.RetrieveUsersScores(new string[] { Games.PlayerIdentifier, "p1", "p2" }, BOARD, (b, v) => vScores = v, null);
			Driver.Run(2f);
			// Scores come back in the order of the requested IDs, with the long value intact and
			// the broken line ignored.
			Assert.Equal(new long[] { 5000000000L, 700, 100 }, vScores.ConvertAll(u => u._Value));
		}
		finally { Application.dataPath = sDataPath; }
	}

	[Fact]
	public void FriendsComeFromScoresAndAnAvatarIsFetchedOnce()
	{
		int nRequests = 0;
		byte[] vAvatar = new Texture2D(64, 64).EncodeToPNG();
		HttpListener coServer = null;
		int nPort = 0;
		// Picks a random port from 20000 to 39999 and retries when the start fails, rethrowing
		// after 22 failed tries.
		for (int i = 0; coServer == null; i++)
		{
			nPort = 20000 + new System.Random().Next(20000);
			coServer = new HttpListener();
			coServer.Prefixes.Add("http://127.0.0.1:" + nPort + "/");
			try { coServer.Start(); }
			catch (HttpListenerException) { coServer = null; if (i > 20) throw; }
		}
		try
		{
			new Thread(() =>
			{
				// Serves until the listener closes; GetContext then throws and the thread ends.
				while (coServer.IsListening)
				{
					HttpListenerContext coContext;
					try { coContext = coServer.GetContext(); }
					catch (Exception) { return; }
					// Incremented atomically, since the test thread reads the count.
					Interlocked.Increment(ref nRequests);
					// Only the friend's avatar path answers 200; the same image bytes are written
					// either way.
					coContext.Response.StatusCode = coContext.Request.Url.AbsolutePath == "/avatars/friend_1.jpg" ? 200 : 404;
					coContext.Response.OutputStream.Write(vAvatar, 0, vAvatar.Length);
					coContext.Response.Close();
				}
			}) { IsBackground = true }.Start();

			// The first install signs in as friend_1 "Ann" and posts a score to the shared board.
			PlayGameServicesStandIn.PlayerId = "friend_1";
			PlayGameServicesStandIn.PlayerName = "Ann";
			Services("friend");
			Games.ReportScore(300, BOARD, false);
			PlayGameServicesStandIn.PlayerId = "local_player";
			PlayGameServicesStandIn.PlayerName = "Player";
			Services("mine");
			// Avatar URLs are built from this base and the player ID.
			PlayGameServicesStandIn.AvatarUrlBase = "http://127.0.0.1:" + nPort + "/avatars/";
			Games.ReportScore(500, BOARD, false);
			Driver.Steps(2);

			List<IDGameCenterUserData> vUsers = null;
			Games.RetrieveUsersData(new string[] { "friend_1" }, v => vUsers = v, null);
			Driver.Steps(2);
			// Both players now have scores on the board, and both are expected to be counted.
			Assert.Equal(2, Games.NumFriends);
			Assert.Equal("Ann", Assert.Single(vUsers)._Alias);
			Dictionary<string, IDGameCenterUserData> vAppFriends = null;
			Action<string, Dictionary<string, IDGameCenterUserData>> EvAppFriends = (b, v) => vAppFriends = v;
			IDGameCenterWrapper.EventRetrieveAppFriendsSuccess += EvAppFriends;
			try { Games.RetrieveAppFriends(BOARD); Driver.Steps(2); }
			finally { IDGameCenterWrapper.EventRetrieveAppFriendsSuccess -= EvAppFriends; }
			// The friend's score, posted from the other install.
			Assert.Equal(300, vAppFriends["friend_1"]._Value);

			List<Texture2D> vAvatars = new List<Texture2D>();
			Action<string, Texture2D> EvAvatar = (s, t) => vAvatars.Add(t);
			IDGameCenterWrapper.EventRetrieveUserAvatarSuccess += EvAvatar;
			try
			{
				Games.RetrieveUserAvatar("friend_1", false);
				// Waits up to 200 frames, sleeping 10 ms each, for the download served by the
				// other thread.
				for (int i = 0; i < 200 && vAvatars.Count == 0; i++) { Driver.Step(); Thread.Sleep(10); }
				// The second request is expected to be answered from the saved file, without
				// another download.
				Games.RetrieveUserAvatar("friend_1", false);
			}
			finally { IDGameCenterWrapper.EventRetrieveUserAvatarSuccess -= EvAvatar; }
			Assert.Equal(2, vAvatars.Count);
			Assert.Equal(64, vAvatars[1].width);
			// One HTTP request produced both avatar answers.
			Assert.Equal(1, nRequests);
			Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Avatars", "friend_1.jpg")));
		}
		finally { coServer.Close(); }
	}
}
