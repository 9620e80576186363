/*
 * Runs the game against the test server. After sign-in, only the local player's alias comes back.
 * A request sent offline waits in the secure cache until a pause message arrives with the network
 * back. The news dialog opens on one start and not on the next. A stage banner built by hand
 * follows the purchase flag, moves through its URLs and asks before quitting. Every server file
 * sits under the test's data path, which GameTest removes on Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The game's server (stubs/GameServer): player aliases, the offline request cache, the news and the
// stage banner.
public class ServerTests : GameTest
{
	/// <summary>
	/// Kept under m_sDataPath, so Dispose deletes it along with the rest of the test's data.
	/// </summary>
	private string Folder { get { return Path.Combine(m_sDataPath, "server"); } }

	[Fact]
	public void AliasSentAfterSignInIsReadBack()
	{
		StartToMenu();
		IDGameCenterWrapper coWrapper = IDGameCenterWrapper.singleton;
		Assert.True(coWrapper.IsLoggedIn);
		Assert.Equal("Player", PlayerPrefsWrapper.GetString("GC_Alias", ""));
		List<IDGameCenterUserData> vAliases = null;
		// Asks for two ids, but the assert below expects only local_player back, with the alias
		// stored at sign-in.
		coWrapper.RetrieveAliases(new string[] { "local_player", "stranger" }, v => vAliases = v, null);
		// vAliases is read only after this wait, because the callback fires while game time
		// passes.
		Program.Command("wait 0.5");
		IDGameCenterUserData coUser = Assert.Single(vAliases);
		Assert.Equal("local_player", coUser._Id);
		Assert.Equal("Player", coUser._Alias);
	}

	[Fact]
	public void RequestMadeOfflineIsKeptThenResentOnResume()
	{
		GameServer coServer = Server.Start(Folder);
		StartToMenu();
		Application.internetReachability = NetworkReachability.NotReachable;
		bool? bSent = null;
		// With no reachability the send fails at once: the callback has already run with false
		// when the next line checks it, since a null would fail Assert.False.
		NetTransporter.SendData("send_ggsalias", "{\"id\":\"p1\",\"alias\":\"Ann\"}", (b, s) => bSent = b);
		Assert.False(bSent);
		// After this pause message the pending request is held in the secure cache under
		// netcache001.
		Driver.SendToAll("OnApplicationPause", false);
		Assert.True(PlayerPrefsWrapper.HasKeySecure("netcache001"));
		Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
		// The same message with a carrier network sends the cached request and removes its key,
		// and the server has the alias half a second later.
		Driver.SendToAll("OnApplicationPause", false);
		Assert.False(PlayerPrefsWrapper.HasKeySecure("netcache001"));
		Program.Command("wait 0.5");
		Assert.Equal("Ann", coServer.Aliases["p1"]);
		// A post the server refuses with an answer is reported once, as a failure.
		List<bool> vResults = new List<bool>();
		// The body has no alias. vResults must end as exactly one false, so the callback is
		// neither skipped nor repeated.
		NetTransporter.SendData("send_ggsalias", "{\"id\":\"p2\"}", (b, s) => vResults.Add(b));
		Program.Command("wait 0.5");
		Assert.Equal(new[] { false }, vResults);
	}

	[Fact]
	public void NewsShowsAtFifthEntryWithNewerVersionOnly()
	{
		// Three earlier entries are recorded, so the first start below shows no news.
		PlayerPrefs.SetInt("NumGameEntered", 3);
		PlayerPrefs.Save();
		StartToMenu();
		Assert.False(Visible("DialogNews"));
		Program.Command("quit");
		// On the next start the dialog opens, stores version 1 under NewsVesrion and shows the
		// 64-pixel-wide banner texture.
		StartToMenu();
		Assert.True(Visible("DialogNews"));
		Assert.Equal(1, PlayerPrefs.GetInt("NewsVesrion", -1));
		Assert.Equal(64, GameObject.Find("DialogNews/Banner").renderer.material.mainTexture.width);
		// A tap on the banner logs an OpenURL under the server's news path. Exit then closes the
		// dialog and hands focus back to the main menu.
		Program.Command("tap Banner");
		Assert.Contains("[OpenURL] " + Server.URL + "news/", Driver.Log);
		Program.Command("tap BtnExit");
		Program.Command("wait 1");
		Assert.False(Visible("DialogNews"));
		Assert.True(DialogManager.singleton.HasFocus("DialogMainMenu"));
		// A further start does not show the news again.
		Program.Command("quit");
		StartToMenu();
		Assert.False(Visible("DialogNews"));
	}

	[Fact]
	public void NewsTextureMissingLeavesNewsClosed()
	{
		// The image is deleted after Program.Start and before the wait, so the menu loads without
		// it. The dialog then stays shut and NewsVesrion keeps its -1 default.
		PlayerPrefs.SetInt("NumGameEntered", 4);
		PlayerPrefs.Save();
		Program.Start(m_sDataPath);
		File.Delete(Path.Combine(Folder, "news", "news.png"));
		Program.Command("wait 7");
		Assert.False(Visible("DialogNews"));
		Assert.Equal(-1, PlayerPrefs.GetInt("NewsVesrion", -1));
	}

	[Fact]
	public void StageBannerRespectsPurchaseDownloadsAndAsksBeforeQuitting()
	{
		Server.Start(Folder);
		DialogStageBanner coBanner = null;
		WWWTexture1 coTexture = null;
		// Builds a bare scene by hand: a camera, the banner dialog with its texture and quad, a
		// confirm dialog, a DialogManager carrying GameInput, and a MonsterManager with no
		// prefabs.
		Driver.Build(() =>
		{
			Camera coCamera = Build.OrthoCamera("Camera", "MainCamera", 0f);
			coBanner = Build.Dialog<DialogStageBanner>("DialogStageBanner", 0f, 16f, 2f);
			coTexture = Build.Obj("Banner", coBanner.transform).AddComponent<WWWTexture1>();
			coBanner._Banner = coTexture;
			coBanner._BannerMeshRenderer = Build.Quad(coTexture.gameObject);
			coBanner._AdMobAdapter = Driver.MakePrefab(new GameObject("AdMobAdapter"));
			// Both texture lists point at the server's banner0.png. The default and other URLs are
			// the two that BannerUrl is checked against below.
			coTexture._TextureAdress = coTexture._AndroidTextureAdress = new string[] { Server.URL + "banners/banner0.png" };
			coTexture._AndroidDefaultUrl = Server.URL + "default";
			coTexture._AndroidUrlBanner = new string[] { Server.URL + "other" };
			DialogConfirm coConfirm = Build.Dialog<DialogConfirm>("DialogConfirm", -1f, 8f, 5f, "YES", "NO");
			coConfirm._TextDeleteSong = Build.Obj("TextDeleteSong", coConfirm.transform);
			coConfirm._TextQuitStage = Build.Obj("TextQuitStage", coConfirm.transform);
			coConfirm._TextQuitGame = Build.Obj("TextQuitGame", coConfirm.transform);
			coConfirm._DialogInOut = Build.Scale(coConfirm.gameObject, true);
			DialogManager coDialogs = Build.Obj("DialogManager", null).AddComponent<DialogManager>();
			coDialogs._Camera = coCamera;
			coDialogs._Dialogs = new TDialog[] { coBanner, coConfirm };
			coDialogs.gameObject.AddComponent<GameInput>()._DialogManager = coDialogs;
			Build.Obj("MonsterManager", null).AddComponent<MonsterManager>()._MonstersPrefabsNames = new string[0];
		});
		// The stage turns input on when its fade ends.
		GameInput.IsActive = true;
		// Counters for the three static events. These are unhooked in finally so that no closure
		// outlives this test.
		int nCreated = 0, nDestroyed = 0, nQuit = 0;
		Action fnCreated = () => nCreated++, fnDestroyed = () => nDestroyed++, fnQuit = () => nQuit++;
		DialogStageBanner.EventBannerCreated += fnCreated;
		DialogStageBanner.EventBannerDestroyed += fnDestroyed;
		DialogStageBanner.EventQuitStage += fnQuit;
		try
		{
			// Without the purchase flag, showing the banner clones the AdMob adapter prefab.
			coBanner.ShowBanner(true);
			Assert.NotNull(GameObject.Find("AdMobAdapter(Clone)"));
			// With Zakupiono at 1, a second show raises no further creation event, while hiding
			// raises one destroy.
			PlayerPrefs.SetInt("Zakupiono", 1);
			coBanner.ShowBanner(true);
			coBanner.ShowBanner(false);
			Assert.Equal(1, nCreated);
			Assert.Equal(1, nDestroyed);

			PlayerPrefs.SetInt("Zakupiono", 0);
			DialogManager.singleton.ShowDialog("DialogStageBanner");
			// After 59 seconds of game time the texture is on the default URL. Two more seconds
			// bring in the 64-pixel banner and switch to the other URL.
			Driver.Run(59f);
			Assert.Equal(Server.URL + "default", coTexture.BannerUrl);
			Driver.Run(2f);
			Assert.Equal(64, coTexture.renderer.material.mainTexture.width);
			Assert.Equal(Server.URL + "other", coTexture.BannerUrl);

			// Escape opens the quit confirmation and disables MonsterManager. YES then raises
			// EventQuitStage exactly once.
			Program.Command("key Escape");
			Program.Command("wait 1");
			Assert.True(Visible("DialogConfirm"));
			Assert.False(MonsterManager.singleton.enabled);
			Program.Command("tap YES");
			Assert.Equal(1, nQuit);
		}
		finally
		{
			DialogStageBanner.EventBannerCreated -= fnCreated;
			DialogStageBanner.EventBannerDestroyed -= fnDestroyed;
			DialogStageBanner.EventQuitStage -= fnQuit;
		}
	}
}
