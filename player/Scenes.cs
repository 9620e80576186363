// The start's scene builders: each creates the scene's objects with the project's own components and
// sets the inspector fields that the code reads, as the scene files of the Unity project would.
using UnityEngine;

public static partial class Scenes
{
	public static void Register()
	{
		// Program.Start loads this scene first; both stage scene names map to the same Stage
		// builder.
		Driver.RegisterScene("TitleScreen", TitleScreen);
		Driver.RegisterScene("MainMenu", MainMenu);
		Driver.RegisterScene("Game_music01", Stage);
		Driver.RegisterScene("Game_music02", Stage);
	}

	public static void TitleScreen()
	{
		GameObject coTitle = Build.Obj("TitleScreen", null);
		TitileScreen coScreen = coTitle.AddComponent<TitileScreen>();
		coScreen._GUITexture = coTitle.AddComponent<GUITexture>();
		// Two blank images, in the order Title1, Title2.
		coScreen.TitleImages = new Texture[] { Build.Blank("Title1"), Build.Blank("Title2") };
		Build.Obj("SystemManager", null).AddComponent<SystemManager>();
	}

	public static void MainMenu()
	{
		// Tagged MainCamera at depth 0; the main menu's DialogManager uses it.
		Camera coCamera = Build.OrthoCamera("DialogCamera", "MainCamera", 0f);

		// The overlay wakes before FadeScreen, which resets "LoadingStageName".
		GameObject coOverlay = Build.Obj("FromTitileScreen", null);
		FromTitileScreen coFromTitle = coOverlay.AddComponent<FromTitileScreen>();
		coFromTitle.TitleImage = Build.Blank("TitleImage");
		coFromTitle.TitleBackground = Build.Blank("TitleBackground");
		coFromTitle._GUITextureImage = Build.Obj("Image", coOverlay.transform).AddComponent<GUITexture>();
		coFromTitle._GUITextureBgrnd = Build.Obj("Background", coOverlay.transform).AddComponent<GUITexture>();
		// The GUITextures show the title image and background as soon as the scene is built.
		coFromTitle._GUITextureImage.texture = coFromTitle.TitleImage;
		coFromTitle._GUITextureBgrnd.texture = coFromTitle.TitleBackground;

		// The fade over scene changes; it lives on through loads.
		Camera coFadeCamera = Build.OrthoCamera("FadeCamera", "Untagged", 10f);
		// When enabled, depth 10 puts this camera over DialogCamera. Program.Point skips disabled
		// cameras, so taps resolve through DialogCamera while it is off.
		coFadeCamera.enabled = false;
		GameObject coFadeRoot = Build.Obj("FadeScreen", null);
		FadeScreen coFadeScreen = coFadeRoot.AddComponent<FadeScreen>();
		// The fade sits 5 units nearer the camera than its root.
		GameObject coFade = Build.Obj("Fade", coFadeRoot.transform, 0f, 0f, -5f);
		coFadeScreen._BgrndCenterSide = Build.Quad(coFade);
		coFadeScreen._PercentLoaded = Build.Obj("PercentLoaded", coFade.transform).AddComponent<TextMesh>();
		coFadeScreen._FadeInOut = Build.Fade(coFade, false);
		coFadeScreen._Camera = coFadeCamera;
		// The camera goes off with the fade, so that it sees nothing of the stage below it.
		coFadeCamera.transform.parent = coFade.transform;

		// Dialogs, nearer to the camera the later they open.
		DialogMainMenu coMenu = Build.Dialog<DialogMainMenu>("DialogMainMenu", 0f, 16f, 10f, "ButtonStage1", "ButtonStage2", "BtnExit", "BtnCredits", "BtnRestore", "BtnLogin", "BtnMoreGames", "BtnIDLogo");
		// Hide on awake is false here, so the menu starts shown, while Credits and News start
		// hidden.
		coMenu._DialogInOut = coMenu.gameObject.AddComponent<DialogInOut>();
		coMenu._DialogInOut._HideOnAwake = false;
		// With eight buttons over width 16, the stage buttons would sit at x -7 and -5; they are
		// moved to -4 and 4, up at y 1.
		Build.Child(coMenu, "ButtonStage1").localPosition = new Vector3(-4f, 1f, -0.1f);
		Build.Child(coMenu, "ButtonStage2").localPosition = new Vector3(4f, 1f, -0.1f);
		coMenu._BtnExit = Build.Child(coMenu, "BtnExit").gameObject;
		coMenu._BtnCredits = Build.Child(coMenu, "BtnCredits");
		coMenu._BtnRestore = Build.Child(coMenu, "BtnRestore");
		coMenu._BtnLogin = Build.Child(coMenu, "BtnLogin");
		coMenu._BtnMoreGames = Build.Child(coMenu, "BtnMoreGames");
		// Each of the four gets a 0.5 s "Roll" clip that does not play by itself.
		foreach (Transform coButton in new Transform[] { coMenu._BtnCredits, coMenu._BtnRestore, coMenu._BtnLogin, coMenu._BtnMoreGames })
			Build.Anim(coButton.gameObject, false, Build.Clip("Roll", 0.5f));
		Build.Obj("On", coMenu._BtnLogin);
		Build.Obj("Off", coMenu._BtnLogin);
		// BtnDonate is not in the list passed to Dialog, so it is not in _Buttons.
		GameObject coDonate = Build.Obj("BtnDonate", coMenu.transform, 4f, -1f, -0.1f);
		// The donation monster takes its own press: its box on the dialog layer lets the press through the menu.
		DonateMonster coMonster = coDonate.AddComponent<DonateMonster>();
		// Its box is 1.5 wide, larger than the 1 by 1 boxes of the other buttons.
		coMonster._Collider = Build.Box(coDonate, 1.5f, 1.5f, Build.DIALOG_LAYER);
		coMonster._PurchaseProductID = "pl.lorlarix.JellyBand.Donation";
		coMonster._NumDaysResetDonation = 7;
		coMonster._MonsterRenderer = Build.Quad(coDonate);
		Build.Quad(Build.Obj("Highlight", coDonate.transform));
		// Highlight is built before the Fade call below, so its renderer is in the donate fade's
		// list; the Hat quad is as well.
		Build.Child(coMenu, "BtnDonate/Highlight").gameObject.SetActive(false);
		coMonster._HatRenderer = Build.Quad(Build.Obj("Hat", coDonate.transform));
		coMonster._MonstersSet = new DonateMonster.MonsterSet[2];
		for (int i = 0; i < 2; i++)
			coMonster._MonstersSet[i] = new DonateMonster.MonsterSet { _Poor = Build.Blank("Poor" + i), _PoorHat = Build.Blank("PoorHat" + i), _Rich = Build.Blank("Rich" + i), _RichHat = Build.Blank("RichHat" + i) };
		coMenu._BtnDonate = coDonate.transform;
		coMenu._BtnDonateFadeInOut = Build.Fade(coDonate, false);
		// A second source on the menu, besides the "DialogMainMenuSfx" one that Dialog adds.
		coMenu._SfxBtnPressed = Build.Sound(coMenu.gameObject, "BtnPressed", 0.2f, false);
		coMenu._DelayTimeStartStage = 1f;
		coMenu._StrStage1Off = Build.Obj("StrStage1Off", coMenu.transform);
		coMenu._StrStage1On = Build.Obj("StrStage1On", coMenu.transform);
		coMenu._StrStage2Off = Build.Obj("StrStage2Off", coMenu.transform);
		coMenu._StrStage2On = Build.Obj("StrStage2On", coMenu.transform);
		// The "On" labels start hidden and the "Off" ones start shown.
		coMenu._StrStage1On.SetActive(false);
		coMenu._StrStage2On.SetActive(false);

		// With a single button at width 16, BtnBack sits at x 0, y -4.
		DialogCredits coCredits = Build.Dialog<DialogCredits>("Credits", -1f, 16f, 10f, "BtnBack");
		coCredits._Scroll = Build.Obj("Scroll", coCredits.transform, 0f, -5f, -0.05f);
		Build.Quad(coCredits._Scroll);
		coCredits._BtnBack = Build.Child(coCredits, "BtnBack").gameObject;
		Build.Anim(coCredits._BtnBack, false, Build.Clip("Press", 0.3f));
		coCredits._ScrollSpeed = 1f;
		coCredits._MaxPosY = 5f;
		coCredits._DialogInOut = Build.Fade(coCredits.gameObject, true);

		// With width 12 and two buttons, Banner sits at x -3 and BtnExit at x 3, both at y -3.
		// Banner's quad becomes the news board below.
		DialogNews coNews = Build.Dialog<DialogNews>("DialogNews", -1.5f, 12f, 8f, "Banner", "BtnExit");
		coNews._DialogInOut = Build.Fade(coNews.gameObject, true);
		IDNews coNewsLoader = Build.Obj("IDNews", null).AddComponent<IDNews>();
		coNewsLoader._Board = Build.Child(coNews, "Banner").GetComponent<Renderer>();
		// These addresses point at Server.URL, whose host Server.Start maps to the local server;
		// it writes the same three news files.
		coNewsLoader._AndroidNewsVersionAdress = Server.URL + "news/version.txt";
		coNewsLoader._TextureAdressAndroid = Server.URL + "news/news.png";
		coNewsLoader._AndroidLink = Server.URL + "news/link.txt";

		DialogConfirm coConfirm = Build.Confirm(-2f, 8f, 5f);

		GameObject coManager = Build.Obj("DialogManager", null);
		DialogManager coDialogs = coManager.AddComponent<DialogManager>();
		coDialogs._Camera = coCamera;
		// The dialogs run from farthest to nearest: z 0, -1, -1.5 and -2, with the camera at -10.
		coDialogs._Dialogs = new TDialog[] { coMenu, coCredits, coNews, coConfirm };
		coManager.AddComponent<GameInput>()._DialogManager = coDialogs;

		GameObject coMusic = Build.Obj("MainMenuMusic", null);
		MainMenuMusicManager coMusicManager = coMusic.AddComponent<MainMenuMusicManager>();
		coMusicManager._AudioSource = Build.Sound(coMusic, "MenuMusic", 8f, true);
		// Turned back on after Build.Sound, so the 8 s silent loop starts with the scene.
		coMusicManager._AudioSource.playOnAwake = true;
		coMusicManager._MusicFade = Build.Rise();

		// At z 1 it lies behind every dialog.
		GameObject coTalerz = Build.Obj("MenuTalerz", null, 0f, 3f, 1f);
		MenuTalerz coMenuTalerz = coTalerz.AddComponent<MenuTalerz>();
		coMenuTalerz._BandRenderer = Build.Quad(coTalerz);
		coMenuTalerz._TextureToSwitch = Build.Blank("Band");
		// The clip's one event, at 0.5 s of 1 s, calls SwitchTexture.
		Build.Anim(coTalerz, false, Build.Clip("Spin", 1f, 0.5f, "SwitchTexture"));
	}
}
