/*
 * Exercises public calls the game itself never makes, each followed from call to observable
 * result. The areas are localisation, the native alert, share and review helpers, and the time,
 * file, text and math utilities. They also include asset bundle loading, audio fades with WAV
 * recording, song persistence on Item, and the editor simulators of shop, cloud and game center.
 * Tests build only the objects they need with Driver.Build, advance time with Driver.Step, Steps
 * or Run, and read effects from Driver.Log, PlayerPrefs or files under m_sDataPath. The culture,
 * working directory, Application.dataPath and static event handlers they change are put back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

// Public calls with no caller in the game, each followed from its call to its result.
public class CallsTests : GameTest
{
	/// <summary>
	/// Builds a LocalizationManager under the given UI culture, so its start-up language detection
	/// sees that culture; the culture is restored even if the build throws.
	/// </summary>
	private static LocalizationManager Loc(string _Culture)
	{
		CultureInfo coCulture = CultureInfo.CurrentUICulture;
		CultureInfo.CurrentUICulture = new CultureInfo(_Culture);
		LocalizationManager coLoc = null;
		try
		{
			Driver.Build(() =>
			{
				coLoc = new GameObject("Loc").AddComponent<LocalizationManager>();
				coLoc._LanguagesData = new LocalizationManager.LanguageData[0];
				// One text row: the ID, a note column, then one column per language, so the
				// Italian text sits in the fifth column.
				coLoc._Text = new[] { new LocalizationManager.Row { _Columns = new[] { "HI", "note", "Hello", "Czesc", "Ciao" } } };
				// Four texture slots; only slot 2 gets a path, so only the language using that
				// slot has a title texture.
				LocalizationManager.TextureRow coRow = new LocalizationManager.TextureRow(new List<Texture> { null, null, null, null });
				coRow._TextID = "TITLE";
				// A path under Assets/Resources is loaded by its resource path "Loc/title_pl",
				// which the test registered with the driver beforehand.
				coRow.SetTexture(2, null, "Assets/Resources/Loc/title_pl.png");
				coLoc._TextureText = new[] { coRow };
			});
		}
		finally { CultureInfo.CurrentUICulture = coCulture; }
		return coLoc;
	}

	[Fact]
	public void LocalisationDetectsSwitchesAndLoadsTextures()
	{
		Texture2D coPl = Build.Blank("title_pl");
		Driver.RegisterResource("Loc/title_pl", coPl);
		LocalizationManager coLoc = Loc("it-IT");
		// Italian, detected from it-IT, is saved as language 3.
		Assert.Equal(3, PlayerPrefs.GetInt("SelectedLanguage", 0));
		Assert.Equal("Ciao", coLoc.GetText("HI"));
		// The Italian slot holds no texture, so there is no title image.
		Assert.Null(coLoc.GetTextureText("TITLE"));
		LocalizationManager.ELanguageID eLoaded = 0;
		Action<LocalizationManager.ELanguageID> fnLoaded = _Id => eLoaded = _Id;
		LocalizationManager.EventNewLanguageLoaded += fnLoaded;
		coLoc.LoadLanguage(LocalizationManager.ELanguageID.POLISH);
		LocalizationManager.EventNewLanguageLoaded -= fnLoaded;
		Assert.Equal(LocalizationManager.ELanguageID.POLISH, eLoaded);
		Assert.Equal("Czesc", coLoc.GetText("HI"));
		// After the switch, the title texture is the registered resource object itself.
		Assert.Same(coPl, coLoc.GetTextureText("TITLE"));
		// A missing ID yields an empty string and a log line rather than an exception.
		Assert.Equal("", coLoc.GetText("NOPE"));
		Assert.Contains(Driver.Log, _Line => _Line.Contains("No Localized String ID -> NOPE"));
		// A saved choice wins over the system language.
		PlayerPrefs.Save();
		// Reset keeps the saved prefs under the same data path, so the rebuilt manager reads the
		// Polish choice despite the Italian culture.
		Driver.Reset(m_sDataPath);
		Assert.Equal("Czesc", Loc("it-IT").GetText("HI"));
	}

	[Fact]
	public void NativeHelpersAlertShareAndUnits()
	{
		List<string> vAnswers = new List<string>();
		Action<string> fnAnswer = vAnswers.Add;
		IDEtceteraWrapper.AddAlertDelegate(fnAnswer);
		// Added twice; the final answer list shows each press was delivered only once.
		IDEtceteraWrapper.AddAlertDelegate(fnAnswer);
		// Three buttons are passed, but only the first two reach the alert.
		IDEtceteraWrapper.ShowAlertWithTitleMessageAndButtons("Title", "Sure?", new[] { "Yes", "No", "Later" });
		Assert.Equal(new[] { "Yes", "No" }, EtceteraStandIn.OpenAlertButtons);
		Assert.True(EtceteraStandIn.PressButton("No"));
		// The answer arrives on a later frame, so a step is needed before it is recorded.
		Driver.Step();
		IDEtceteraWrapper.RemoveAlertDelegate(fnAnswer);
		EtceteraWrapper.AddAlertDelegate(fnAnswer);
		EtceteraWrapper.showAlertWithTitleMessageAndButtons("Title", "Done", new[] { "OK" });
		EtceteraStandIn.PressButton("OK");
		Driver.Step();
		EtceteraWrapper.RemoveAlertDelegate(fnAnswer);
		Assert.Equal(new[] { "No", "OK" }, vAnswers);
		// The last flag picks which store the review log line names; compare with the call below
		// that passes false.
		EtceteraWrapper.AskForReview("Rate", "Now", "123", true);

		IDEtceteraWrapper.AskForReview("Rate", "Please", "123", false);
		IDEtceteraWrapper.ShowActivityView("Loading");
		IDEtceteraWrapper.HideActivityView();
		IDEtceteraWrapper.ShowEmailComposer("a@b.c", "Hi", "Body", false);
		// Writes the texture as a PNG under persistentDataPath and saves that path in
		// ShareImgPath.
		IDEtceteraWrapper.ShareImage("pic.png", new Texture2D(8, 4), "Album", "Share", "Subj", "Text", null, null);
		string sPic = Application.persistentDataPath + "/pic.png";
		Assert.Equal(8, LoadPng(sPic).width);
		Assert.Equal(sPic, PlayerPrefs.GetString("ShareImgPath", ""));
		// The screenshot is written at the end of the frame: its share waits for it, not taking the older file.
		IDEtceteraWrapper.ShareScreenshot("pic.png", "Album", "Shot", "Subj", "Text");
		// Nothing is shared yet, because the screenshot share is still waiting for the frame to
		// end.
		Assert.DoesNotContain(Driver.Log, _Line => _Line.StartsWith("[Share] Shot"));
		Driver.Step();
		// After the step, the file holds the screen-sized capture in place of the 8-pixel-wide
		// image.
		Assert.Equal(Screen.width, LoadPng(sPic).width);
		foreach (string sLine in new[] { "[Review] Rate: Please (Google Play)", "[Review] Rate: Now (Amazon Appstore)", "[Progress] : Loading", "[Progress] hidden", "[Email] to a@b.c: Hi", "[Share] Share: Subj - Text [" + sPic + "]", "[Share] Shot: Subj - Text [" + sPic + "]" })
			Assert.Contains(Driver.Log, _Line => _Line.StartsWith(sLine));

		CultureInfo coCulture = CultureInfo.CurrentCulture;
		foreach (string sCountry in new[] { "US", "PL" })
		{
			CultureInfo.CurrentCulture = new CultureInfo("en-" + sCountry);
			Assert.Equal(sCountry, IDEtceteraWrapper.GetCountryCode());
			// Of the two cultures, only the US one counts as non-metric.
			Assert.Equal(sCountry != "US", IDEtceteraWrapper.IsMetricSystem());
		}
		CultureInfo.CurrentCulture = coCulture;
	}

	/// <summary>
	/// Reads a written PNG back; LoadImage resizes the 2×2 texture to the file's own size.
	/// </summary>
	private static Texture2D LoadPng(string _Path)
	{
		Texture2D coTexture = new Texture2D(2, 2);
		Assert.True(coTexture.LoadImage(File.ReadAllBytes(_Path)));
		return coTexture;
	}

	[Fact]
	public void UtilitiesTimePathsFilesCrcTextAndScreenshot()
	{
		// Two hours back gives about 120 minutes passed; the range allows for the test's own
		// running time.
		Util.SaveTime("Left", DateTime.Now.AddHours(-2));
		Assert.InRange(Util.GetPassedTimeSinceLastTime("Left").TotalMinutes, 119.9, 120.1);
		IDUtils.UtilTime.SaveTime("Left2", DateTime.Now.AddMinutes(-30));
		Assert.InRange(IDUtils.UtilTime.GetPassedTimeSinceLastTime("Left2").TotalMinutes, 29.9, 30.1);
		PlayerPrefs.SetString("Bad", "not a date");
		// A saved value that does not parse as a time gives zero rather than an exception.
		Assert.Equal(TimeSpan.Zero, Util.GetPassedTimeSinceLastTime("Bad"));
		// For "a/b/c.tar.gz", the name drops only the last extension and the directory ends before
		// the last slash; resource paths drop "Assets/Resources/" and the extension.
		Assert.Equal(new[] { "c.tar", "gz", "a/b", "Sprites/x", "ui/icon" }, new[] { Util.GetFileName("a/b/c.tar.gz"), Util.GetFileExtension("a/b/c.tar.gz"),
			Util.GetFileDir("a/b/c.tar.gz"), Util.GetResourceFilePath("Assets/Resources/Sprites/x.png"), IDUtils.UtilFile.GetResourceFilePath("Assets/Resources/ui/icon.png") });

		string sFile = Path.Combine(m_sDataPath, "notes.txt");
		IDUtils.UtilFile.WriteAllLines(sFile, new[] { "one", "two" });
		Assert.Equal(new[] { "one", "two" }, IDUtils.UtilFile.ReadAllLines(sFile));
		IDUtils.UtilFile.WriteAllText(sFile, "żółw");
		Assert.Equal("żółw", IDUtils.UtilFile.ReadAllText(sFile));
		// A missing file reads as no lines.
		Assert.Empty(IDUtils.UtilFile.ReadAllLines(Path.Combine(m_sDataPath, "none.txt")));
		byte[] vCrc = IDUtils.UtilFile.GetCRC(IDUtils.UtilText.GetBytes("abc"));
		Assert.True(IDUtils.UtilFile.CompareCRC(vCrc, IDUtils.UtilFile.GetCRC(IDUtils.UtilText.GetBytes("abc"))));
		Assert.False(IDUtils.UtilFile.CompareCRC(vCrc, IDUtils.UtilFile.GetCRC(IDUtils.UtilText.GetBytes("abd"))));
		// 1234567 is zero-padded to nine digits and grouped in threes with dots.
		Assert.Equal("001.234.567", IDUtils.UtilText.FormatScore(1234567));
		TextMesh coLabel = new GameObject("Label").AddComponent<TextMesh>();
		// Every glyph used is one unit wide, so a string's width equals its length.
		coLabel.font = new Font("Mono") { characterInfo = Array.ConvertAll("Helo bigwrd@".ToCharArray(), _c => new CharacterInfo { index = _c, width = 1f }) };
		// "Hello big world" is 15 units and fits a width of 15 unchanged; at 14 it comes back cut
		// to "Hello big@".
		Assert.Equal(new[] { "Hello big world", "Hello big@" }, new[] { IDUtils.UtilText.ReduceTextSize("Hello big world", 15f, coLabel), IDUtils.UtilText.ReduceTextSize("Hello big world", 14f, coLabel) });

		Camera coCamera = new GameObject("Cam").AddComponent<Camera>();
		// The returned texture has the requested width and height, whatever the third argument (24
		// here, 0 below).
		Texture2D coShot = Util.GetScreenShot(coCamera, 64, 32, 24);
		Assert.Equal(new[] { 64, 32, 16 }, new[] { coShot.width, coShot.height, IDUtils.UtilEtcetera.GetScreenShot(coCamera, 16, 8, 0).width });
		// The capture leaves both the camera's target texture and the active render texture unset
		// afterwards.
		Assert.True(coCamera.targetTexture == null && RenderTexture.active == null);
		// The page opens a second after the app link unless the app took over (the game paused).
		Util.OpenFacebookPage("http://127.0.0.1/page", "fb://page");
		Func<string[]> fnOpened = () => Driver.Log.FindAll(_Line => _Line.StartsWith("[OpenURL]")).ToArray();
		// The app link opens at once; the web page is still pending.
		Assert.Equal(new[] { "[OpenURL] fb://page" }, fnOpened());
		// Past the one-second delay with no pause, the web page opens too.
		Driver.Run(1.1f);
		IDUtils.UtilEtcetera.OpenFacebookPage("http://127.0.0.1/app", "fb://app");
		Driver.Step();
		// A pause within that second cancels the web page of the second call, so only its app link
		// appears below.
		Driver.SendToAll("OnApplicationPause", true);
		Driver.Run(1.1f);
		Assert.Equal(new[] { "[OpenURL] fb://page", "[OpenURL] http://127.0.0.1/page", "[OpenURL] fb://app" }, fnOpened());
		// Right to forward comes out as −90 degrees, so the angle carries a sign.
		Assert.Equal(-90f, Util.Angle(Vector3.right, Vector3.forward), 3);
		// t = 2 is not clamped: 0 + (10 − 0) × 2 = 20.
		Assert.Equal(20f, IDUtils.UtilMath.Lerp(0f, 10f, 2f));
		// Halfway gives about 7.071, not the linear 5.
		Assert.Equal(7.071f, Util.Slerp(0f, 10f, 0.5f), 3);
		// A difference of 0.1 against a tolerance of 0.1 is not treated as approximately equal.
		Assert.False(Util.Approximately(1f, 1.1f, 0.1f));
	}

	/// <summary>
	/// Calls _Try up to 30 times and runs the driver for _Wait seconds after each call, including
	/// the one that succeeds; returns null if no call gave a result.
	/// </summary>
	private static T Until<T>(Func<T> _Try, float _Wait) where T : class
	{
		T oResult = null;
		for (int i = 0; i < 30 && oResult == null; i++)
		{
			oResult = _Try();
			Driver.Run(_Wait);
		}
		return oResult;
	}

	[Fact]
	public void AssetBundlesDownloadedSavedKeptReadFromFileAndUnloaded()
	{
		string sServed = m_sDataPath + "/served.bundle", sFailed = null;
		TextAsset coText = new TextAsset("hi") { name = "Hi" };
		File.WriteAllBytes(sServed, AssetBundle.Create("Pack", coText).ToBytes());
		Host coHost = new GameObject("Host").AddComponent<Host>();
		List<string> vLoaded = new List<string>();
		// Opens by name, downloading from the URL when the bundle is not already held; on success
		// it records the callback's second argument with the bundle's name.
		Action<string> fnOpen = _Name => coHost.StartCoroutine(AssetBundleLoader.OpenBundleOrDownloadThanSave(null, _Name, "file://" + sServed, (_Bundle, _Got) => vLoaded.Add(_Got + ":" + _Bundle.name), _Error => sFailed = _Error));
		try
		{
			fnOpen("Pack");
			// Three frames let the coroutine finish the download and load.
			Driver.Steps(3);
			Assert.True(AssetBundleLoader.IsBundleExist("Pack"));
			Assert.Same(coText, AssetBundleLoader.GetBundle("Pack").Load("Hi"));
			// Kept by name: a second open answers from memory at once.
			File.Delete(sServed);
			// Answered from memory although the served file is gone.
			fnOpen("Pack");
			// A name that is not held falls back to the deleted URL and fails with the open error.
			fnOpen("Gone");
			Driver.Steps(3);
			Assert.Equal(new[] { "Pack:Pack", "Pack:Pack" }, vLoaded);
			Assert.StartsWith("Couldn't open file", sFailed);
			Assert.Null(AssetBundleLoader.GetBundle("Gone"));
			// The scene callback reports "Scene" as its second argument along with the Pack
			// bundle.
			coHost.StartCoroutine(AssetBundleLoader.LoadScene("Scene", null, "file://" + m_sDataPath + "/Pack.assetbundle", 1, (_Bundle, _Got) => vLoaded.Add(_Got + ":" + _Bundle.name), null));
			Driver.Steps(3);
			Assert.Equal("Scene:Pack", vLoaded[2]);
			AssetBundleLoader.UnloadBundle("Pack");
			// Unloading also destroys the loaded assets, so the held TextAsset now compares equal
			// to null.
			Assert.True(AssetBundleLoader.GetBundle("Pack") == null && coText == null);
			// Unloaded, it is read back from its saved file (the url is gone).
			fnOpen("Pack");
			Driver.Steps(3);
			Assert.Equal("Pack:Pack", vLoaded[3]);
			// Clears every held bundle; the same call in finally ensures later tests start with
			// none.
			AssetBundleLoader.UnloadAll();
			Assert.Null(AssetBundleLoader.GetBundle("Pack"));
		}
		finally { AssetBundleLoader.UnloadAll(); }
	}

	[Fact]
	public void AudioFadesAndStreamSaver()
	{
		// A 5-second looping clip.
		AudioSource coSource = Build.Sound(new GameObject("Music"), "loop", 5f, true);
		Host coHost = coSource.gameObject.AddComponent<Host>();
		int nDone = 0;
		// Linear over one second: about 0.5 at half time, then 0 at the end.
		coHost.StartCoroutine(coSource.fadeOut(1f, () => nDone++));
		Driver.Run(0.5f);
		Assert.InRange(coSource.volume, 0.45f, 0.55f);
		Driver.Run(0.6f);
		Assert.Equal(0f, coSource.volume);
		// Switches to the clip "other" and rises to 0.8 over one second, so about 0.4 halfway.
		coHost.StartCoroutine(coSource.fadeIn(Build.Silent("other", 3f), 1f, 0.8f, () => nDone++));
		Driver.Run(0.5f);
		Assert.InRange(coSource.volume, 0.35f, 0.45f);
		Driver.Run(0.6f);
		Assert.Equal(0.8f, coSource.volume);
		Synchro.singleton = null;
		// With Synchro.singleton cleared, this fade reaches volume 1 within 0.3 s.
		coHost.StartCoroutine(coSource.fadeIn(1f, 1f, () => nDone++));
		Driver.Run(0.3f);
		Assert.Equal(1f, coSource.volume);
		// Each of the three fades calls its completion action once.
		Assert.Equal(3, nDone);
		Assert.True(coSource.isPlaying && coSource.clip.name == "other");

		AudioFadeInOut coFade = null;
		Driver.Build(() =>
		{
			coFade = new GameObject("Fader").AddComponent<AudioFadeInOut>();
			coFade._AudioSource = Build.Sound(coFade.gameObject, "music", 10f, true);
			// Rising curve from Build.Rise: the volume is about 0.5 halfway through the one-second
			// fade-in on awake.
			coFade._FadeInOutCurve = Build.Rise();
			coFade._FadeInOnAwake = true;
		});
		Driver.Run(0.5f);
		Assert.True(coFade.IsPlaying());
		Assert.InRange(coFade._AudioSource.volume, 0.45f, 0.55f);
		Driver.Run(0.6f);
		Assert.Equal(1f, coFade._AudioSource.volume);
		coFade.FadeOut();
		Driver.Run(1.1f);
		Assert.Equal(0f, coFade._AudioSource.volume);
		Assert.False(coFade.IsPlaying());
		// Resume restarts at full volume at once, with no fade.
		coFade.Resume();
		Assert.True(coFade.IsPlaying());
		Assert.Equal(1f, coFade._AudioSource.volume);
		coFade.FadeOut();
		Driver.Run(1.1f);
		// Play likewise starts at full volume after a fade-out.
		coFade.Play(0UL);
		Assert.Equal(1f, coFade._AudioSource.volume);

		// The saver writes what its source's filter read hands it (into the working folder), then the header when the clip ends.
		string sDirectory = Directory.GetCurrentDirectory();
		// The saver writes recTest.wav relative to the working directory, hence the switch to
		// m_sDataPath.
		Directory.SetCurrentDirectory(m_sDataPath);
		Driver.Build(() => new GameObject("Rec", typeof(AudioSource), typeof(MusicStreamSaver)));
		// A static 0.5 s microphone clip; running 0.7 s lets it end so the header gets written.
		MusicStreamSaver.clpMicrophone = Build.Silent("mic", 0.5f);
		Driver.Run(0.7f);
		Directory.SetCurrentDirectory(sDirectory);
		byte[] vWav = File.ReadAllBytes(Path.Combine(m_sDataPath, "recTest.wav"));
		// WAV layout: "RIFF" at 0, "WAVEfmt " at 8, the sample rate at 24 and the data size at 40,
		// after a 44-byte header.
		Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(vWav, 0, 4));
		Assert.Equal("WAVEfmt ", System.Text.Encoding.ASCII.GetString(vWav, 8, 8));
		Assert.Equal(44100, BitConverter.ToInt32(vWav, 24));
		Assert.Equal(vWav.Length - 44, BitConverter.ToInt32(vWav, 40));
		// Half a second at 44100 frames of 4 bytes each is 88200 bytes; allowing up to 0.6 s gives
		// 105840.
		Assert.InRange(vWav.Length - 44, 0.5 * 44100 * 4, 0.6 * 44100 * 4);
	}

	[Fact]
	public void ItemSavesItsSongAsJsonAndObjectsAsXml()
	{
		GameObject coObject = new GameObject("Monster");
		coObject.SetActive(false);
		Item coItem = coObject.AddComponent<Item>();
		// Calls a private Item method by reflection with the arguments 1 and 3, which appear with
		// the object's name in the prefs key.
		Action<string> fnCall = _Method => typeof(Item).GetMethod(_Method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(coItem, new object[] { 1, 3 });
		// Eight floats (0, 0.5, … 3.5) stored as raw bytes.
		byte[] vFrames = new byte[32];
		for (int i = 0; i < 8; i++)
			BitConverter.GetBytes(i * 0.5f).CopyTo(vFrames, i * 4);
		coItem.LoadSong(2, vFrames);
		byte[] vSaved = coItem.SaveSong(1, 0);
		fnCall("SaveSongToPlayerPrefs");
		// The song is stored as JSON text under "Monster_1_3Monster".
		Assert.StartsWith("{", PlayerPrefs.GetString("Monster_1_3Monster", ""));
		coItem.LoadSong(0, new byte[0]);
		fnCall("LoadSongFromPlayerPrefs");
		// Loading from prefs restores the same bytes that were saved before the song was cleared.
		Assert.Equal(vSaved, coItem.SaveSong(1, 0));
		// An empty song saves an empty string, which loading leaves alone.
		coItem.LoadSong(0, new byte[0]);
		fnCall("SaveSongToPlayerPrefs");
		// The default "x" proves the key holds an empty string rather than being absent.
		Assert.Equal("", PlayerPrefs.GetString("Monster_1_3Monster", "x"));
		coItem.LoadSong(2, vFrames);
		// Loading the empty string leaves the song that was just loaded in place.
		fnCall("LoadSongFromPlayerPrefs");
		Assert.Equal(vSaved, coItem.SaveSong(1, 0));

		Item.RecSong coSong = new Item.RecSong();
		coSong.m_vRecData.Add(new Item.RecKeyFrame(new Vector3(1f, 2f, 3f), 0.25f));
		// The XML round trip through SaveObject and LoadObject keeps every field of the key frame.
		Item.SaveObject("SongXml", coSong);
		Item.RecKeyFrame coRead = ((Item.RecSong)Item.LoadObject("SongXml", typeof(Item.RecSong))).m_vRecData[0];
		Assert.Equal(new[] { 1f, 2f, 3f, 0.25f }, new[] { coRead.m_fPosX, coRead.m_fPosY, coRead.m_fPosZ, coRead.m_fTime });
		// An unsaved key loads as null.
		Assert.Null(Item.LoadObject("Missing", typeof(Item.RecSong)));
	}

	[Fact]
	public void EditorSimulatorsRunButAreNotReachedAndPassNoPurchase()
	{
		// Full game start: the Android billing manager is chosen, and none of the editor
		// simulators are created.
		Program.Start(m_sDataPath);
		Program.Command("wait 7");
		Assert.IsType<IDInAppManagerAndroid_GoogleIAB>(IDInAppManager.singleton);
		foreach (Type tType in new[] { typeof(IDInAppManagerEditor), typeof(IDInAppBindingEditor), typeof(IDGameCenterWrapperEditor), typeof(IDGameCenterBinding), typeof(IDCloudEditorBinding) })
			Assert.Empty(UnityEngine.Object.FindObjectsOfType(tType));
		Driver.Reset(m_sDataPath);

		// dataPath is pointed into the test folder so the simulators' #DebugStuff files land
		// there; it is restored in finally.
		string sDataPath = Application.dataPath, sDebug = m_sDataPath + "/Assets/#DebugStuff/";
		Application.dataPath = m_sDataPath + "/Assets";
		Directory.CreateDirectory(sDebug);
		List<string> vEvents = new List<string>();
		Action<string> fnGame = _Name => vEvents.Add("game " + _Name), fnBought = _Id => vEvents.Add("bought " + _Id), fnRevoked = _Id => vEvents.Add("revoked " + _Id);
		Action<string, string> fnFailed = (_Name, _Error) => vEvents.Add("game failed " + _Name), fnNotRevoked = (_Id, _Error) => vEvents.Add("not revoked " + _Id);
		IDInAppManager.EventPurchaseSuccesfull += fnGame;
		IDInAppManager.EventPurchaseRevokeSuccess += fnGame;
		IDInAppManager.EventPurchaseFailed += fnFailed;
		IDInAppBindingEditor.EventPurchaseSuccess += fnBought;
		IDInAppBindingEditor.EventRevokeSuccess += fnRevoked;
		IDInAppBindingEditor.EventRevokeFailed += fnNotRevoked;
		try
		{
			// The shop: its catalogue (InApp/BASE_json) is not shipped, so it knows no product and raises no game event.
			IDInAppManagerEditor coShop = null;
			// Without its catalogue, the shop reports ready but has no product, and a purchase by
			// name throws.
			Driver.Build(() => coShop = new GameObject("Shop").AddComponent<IDInAppManagerEditor>());
			Assert.True(coShop.IsShopReady() && !coShop.HasProductByName("Stage2"));
			Assert.Throws<NullReferenceException>(() => coShop.PurchaseProduct("Stage2"));
			// Fixed seed, so the simulated revokes give the same mix of outcomes on every run.
			UnityEngine.Random.seed = 1;
			IDInAppBindingEditor.Purchase("com.game.stage2");
			Driver.Run(0.6f);
			// Ten revokes, each given 0.6 s, so that both success and failure occur.
			for (int i = 0; i < 10; i++)
			{
				IDInAppBindingEditor.Revoke("com.game.stage2");
				Driver.Run(0.6f);
			}
			Assert.Equal("bought com.game.stage2", vEvents[0]);
			Assert.Contains("revoked com.game.stage2", vEvents);
			Assert.Contains("not revoked com.game.stage2", vEvents);
			// Events of the binding never reach the manager's game events.
			Assert.DoesNotContain(vEvents, _Event => _Event.StartsWith("game"));
			Assert.DoesNotContain(Driver.Log, _Line => _Line.StartsWith("Exception") || _Line.StartsWith("Error"));
			// The simulators leave no unnamed GameObject behind.
			Assert.Null(GameObject.Find("New Game Object"));

			// The cloud: what is saved reaches the file and loads back.
			IDCloudWrapperEditor.CloudEnabled = true;
			IDCloudWrapperEditor.SetIntForCloud("Crystals", 5);
			// Retries Save every 3.1 s until the cloud file appears.
			Assert.NotNull(Until(() => { if (!File.Exists(sDebug + "CloudData.txt")) IDCloudWrapperEditor.Save(); return File.Exists(sDebug + "CloudData.txt") ? "" : null; }, 3.1f));
			// Retries Load until ConsumeCloudData yields a dictionary; values come back as
			// strings.
			Dictionary<string, object> vCloud = Until(() => { Dictionary<string, object> v; IDCloudWrapperEditor.ConsumeCloudData(out v); if (v == null) IDCloudWrapperEditor.Load(); return v; }, 3.1f);
			Assert.Equal("5", vCloud["Crystals"]);

			// The game center: log in, report a score into the leaderboard file and read it back.
			File.WriteAllLines(sDebug + "GCL_board.txt", new[] { "ID_x;x;900;1" });
			IDGameCenterWrapperEditor coCenter = null;
			Driver.Build(() => coCenter = new GameObject("Center").AddComponent<IDGameCenterWrapperEditor>());
			Assert.NotNull(Until(() => { if (!coCenter.IsLoggedIn) coCenter.LogIn(); return coCenter.IsLoggedIn ? "" : null; }, 0.6f));
			string sMe = coCenter.PlayerIdentifier;
			// Reports 500 until the player's ID appears in the board file.
			Assert.NotNull(Until(() => { bool bIn = File.ReadAllText(sDebug + "GCL_board.txt").Contains(sMe); if (!bIn) coCenter.ReportScore(500, "board", false); return bIn ? "" : null; }, 0.6f));
			// The new line is appended after the existing one, as ID, alias, score and a fourth
			// field.
			Assert.Equal(new[] { "ID_x;x;900;1", sMe + ";" + coCenter.PlayerAlias + ";500;0" }, File.ReadAllLines(sDebug + "GCL_board.txt"));
			// Each try asks once and runs 1.6 s for the answer, so Until itself is given no extra
			// wait.
			List<IDGameCenterUserData> vScores = Until(() => { List<IDGameCenterUserData> v = null; coCenter.RetrieveUsersScores(new[] { sMe }, "board", (_Board, _Got) => v = _Got, null); Driver.Run(1.6f); return v; }, 0f);
			Assert.Equal(500L, Assert.Single(vScores)._Value);
			coCenter.LogOut();
			Driver.Run(0.6f);
			// The sign-out only takes effect after the run.
			Assert.False(coCenter.IsLoggedIn);
		}
		finally
		{
			Application.dataPath = sDataPath;
			IDInAppManager.EventPurchaseSuccesfull -= fnGame;
			IDInAppManager.EventPurchaseRevokeSuccess -= fnGame;
			IDInAppManager.EventPurchaseFailed -= fnFailed;
			IDInAppBindingEditor.EventPurchaseSuccess -= fnBought;
			IDInAppBindingEditor.EventRevokeSuccess -= fnRevoked;
			IDInAppBindingEditor.EventRevokeFailed -= fnNotRevoked;
		}
	}
}

/// <summary>
/// Empty behaviour that only hosts coroutines.
/// </summary>
public class Host : MonoBehaviour { }
