// The start's stage builder ("Game_music01", "Game_music02"): the stage's objects and the inspector
// fields that the stage scripts read, one small method a part, so that later parts can extend it.
// Layout: a perspective camera at z -10 looking down +z; slots on the plane z 0; monsters wait in a
// front row (y -3) and play while inside the trigger volume in front of the slots.
using UnityEngine;

public static partial class Scenes
{
	// Every track of the stage is a silent clip of this loop length.
	public const float STAGE_LOOP = 2f;
	/// <summary>
	/// The same value as Build.DIALOG_LAYER, so slots and dialog backgrounds share layer 8.
	/// </summary>
	public const int SLOT_LAYER = 8;
	public const int MONSTER_LAYER = 9;
	/// <summary>
	/// MonsterManager gets this prefix, and each prefab is registered under it plus the monster's
	/// name, e.g. "Monsters/Drums".
	/// </summary>
	public const string MONSTERS_PATH = "Monsters/";
	/// <summary>
	/// The index sets each monster's x, its song value (index + 1) and which one is master: only
	/// the first, Drums.
	/// </summary>
	public static readonly string[] STAGE_MONSTERS = { "Drums", "Bass", "Keys", "Voice" };
	private const float HOME_Y = -3f;
	// ManagerSortScale's depth of the home row (its defaults at y -3).
	private const float HOME_Z = -3.9375f;

	public static void Stage()
	{
		// Slots and prefabs are built before StageScripted uses them, and the camera and selector
		// before StageDialogs.
		Camera coCamera = StageCamera();
		Slot[] vSlots = StageSlots();
		GameObject[] vPrefabs = StageMonsters();
		StageSync();
		DialogSongSelector coSelector = StageSongs();
		StageCrystals();
		StageFilters(coCamera);
		StageTutorial();
		StageLights();
		StageScripted(vSlots, vPrefabs);
		StageDialogs(coCamera, coSelector);
	}

	public static Camera StageCamera()
	{
		GameObject coObject = Build.Obj("MainCamera", null, 0f, 0f, -10f);
		coObject.tag = "MainCamera";
		Camera coCamera = coObject.AddComponent<Camera>();
		// A perspective camera (60° field of view), unlike the orthographic main menu cameras.
		coCamera.fieldOfView = 60f;
		coCamera.farClipPlane = 100f;
		Build.Obj("ManagerSortScale", null).AddComponent<ManagerSortScale>();
		return coCamera;
	}

	// Four slots on layer 8 and the trigger volume in front of them.
	public static Slot[] StageSlots()
	{
		SlotManager coManager = Build.Obj("SlotManager", null).AddComponent<SlotManager>();
		coManager._Slots = new Slot[4];
		for (int i = 0; i < coManager._Slots.Length; i++)
		{
			// x is -3.75 + 2.5 * i, giving -3.75, -1.25, 1.25 and 3.75: four 2-wide boxes with 0.5
			// gaps, named Slot1 to Slot4.
			GameObject coSlot = Build.Obj("Slot" + (i + 1), coManager.transform, -3.75f + 2.5f * i, 0f, 0f);
			Build.Box(coSlot, 2f, 2f, SLOT_LAYER);
			coManager._Slots[i] = coSlot.AddComponent<Slot>();
		}
		BoxCollider coTrigger = Build.Obj("StageVolume", null, 0f, 0.5f, -3f).AddComponent<BoxCollider>();
		// Centred at (0, 0.5, -3), the volume spans x -5 to 5, y -1 to 2 and z -3.8 to -2.2. The
		// home row at y -3 and z -3.9375 lies outside it, so waiting monsters are not inside.
		coTrigger.size = new Vector3(10f, 3f, 1.6f);
		coTrigger.isTrigger = true;
		return coManager._Slots;
	}

	// The monster prefabs (registered with Resources) and the MonsterManager that loads them.
	public static GameObject[] StageMonsters()
	{
		MonsterManager coManager = Build.Obj("MonsterManager", null).AddComponent<MonsterManager>();
		coManager._ReasourcePath = MONSTERS_PATH;
		coManager._MonstersPrefabsNames = STAGE_MONSTERS;
		coManager._SfxMonterGrabbed = Build.Sound(coManager.gameObject, "Grabbed", 0.2f, false);
		coManager._RandomMinNumMonsterOnScene = 1;
		coManager._RandomNumLoops = 1;
		GameObject[] vPrefabs = new GameObject[STAGE_MONSTERS.Length];
		for (int i = 0; i < vPrefabs.Length; i++)
			vPrefabs[i] = StageMonster(STAGE_MONSTERS[i], -4.5f + 3f * i, i == 0, i + 1);
		return vPrefabs;
	}

	public static GameObject StageMonster(string _Name, float _X, bool _Master, int _SongValue)
	{
		// The monster is built in the scene at its home spot; StageMonsters returns these scene
		// objects, and the prefab is a separate copy made at the end.
		GameObject coMonster = Build.Obj(_Name, null, _X, HOME_Y, HOME_Z);
		Build.Box(coMonster, 1f, 1f, MONSTER_LAYER);
		Item coItem = coMonster.AddComponent<Item>();
		coItem.master = _Master;
		coItem._RandomSongValue = _SongValue;
		coItem._MonsterRenderer = Build.Quad(coMonster);
		GameObject coShadow = Build.Obj("Plane", coMonster.transform, 0f, -0.5f, 0f);
		Build.Quad(coShadow);
		coItem._Shadow = coShadow.transform;
		// The monster starts 8 units above home at the same x and z, and _AnimFall is a linear
		// 0-to-1 curve.
		coItem._StartPos = new Vector3(_X, 5f, HOME_Z);
		coItem._AnimFall = Build.Rise();
		AnimationClip coJump = Build.Clip("Jump", 0.5f);
		// Only Jump loops; Stop, the first clip, stays the default.
		coJump.wrapMode = WrapMode.Loop;
		coItem._AnimBouncing = Build.Anim(coMonster, false, Build.Clip("Stop", 0.3f), coJump);
		coItem._ClipPath = "Tracks/" + _Name;
		// Each track, e.g. "Tracks/Drums", is a silent clip STAGE_LOOP long.
		Driver.RegisterResource(coItem._ClipPath, Build.Silent(_Name, STAGE_LOOP));
		AudioSource coSource = coMonster.AddComponent<AudioSource>();
		coSource.loop = true;
		coSource.playOnAwake = false;
		// Silent and looping, with no clip set here; the track is reached through _ClipPath.
		coSource.volume = 0f;
		// The prefab is made last, so it carries every component and child added above.
		Driver.RegisterResource(MONSTERS_PATH + _Name, Driver.MakePrefab(coMonster));
		return coMonster;
	}

	// Synchro with the crowd clap in the master's loop.
	public static void StageSync()
	{
		Synchro coSynchro = Build.Obj("Synchro", null).AddComponent<Synchro>();
		coSynchro.Cicho = -4f;
		coSynchro.Glosno = 2f;
		GameObject coClap = Build.Obj("Clap", coSynchro.transform);
		coSynchro._AudioKlaskanie = coClap.AddComponent<AudioFadeInOut>();
		// The clap loops on a clip of the same length as the tracks.
		coSynchro._AudioKlaskanie._AudioSource = Build.Sound(coClap, "Clap", STAGE_LOOP, true);
		coSynchro._AudioKlaskanie._FadeInOutCurve = Build.Rise();
	}

	// SongsManager, its record timer and the song selector with its wait screen.
	public static DialogSongSelector StageSongs()
	{
		DialogSongSelector coSelector = Build.Dialog<DialogSongSelector>("DialogSongSelector", -6f, 6f, 3.5f, "BtnClose");
		// Moved from the centre of the bottom edge to the top right.
		Build.Child(coSelector, "BtnClose").localPosition = new Vector3(2.5f, 1.3f, -0.1f);
		coSelector._Slots = new DialogSongSelector.SlotData[3];
		for (int i = 0; i < coSelector._Slots.Length; i++)
			coSelector._Slots[i] = SongSlot(coSelector.transform, i);
		// Taken after the slots exist, so their renderers fade with the selector.
		coSelector._DialogInOut = Build.Fade(coSelector.gameObject, true);
		// A separate root 0.5 nearer the camera than the selector.
		GameObject coWait = Build.Obj("DialogWait", null, 0f, 0f, -6.5f);
		Build.Quad(coWait);
		coSelector._InOutDialogWait = Build.Fade(coWait, true);

		SongsManager coSongs = Build.Obj("SongsManager", null).AddComponent<SongsManager>();
		coSongs._RecordDeltaTime = 0.1f;
		coSongs._DialogSongSelector = coSelector;
		GameObject coTimer = Build.Obj("RecTimer", null, 0f, 1.5f, -5f);
		coSongs._TextRecTimer = coTimer.AddComponent<TextMesh>();
		// The timer's text and its bounce scaling share one object.
		DialogBounceScaleInOut coBounce = coTimer.AddComponent<DialogBounceScaleInOut>();
		coBounce._BounceAnim = Build.Rise();
		coSongs._ScaleInOutRecTimer = coBounce;
		return coSelector;
	}

	private static DialogSongSelector.SlotData SongSlot(Transform _Selector, int _Index)
	{
		DialogSongSelector.SlotData coData = new DialogSongSelector.SlotData();
		GameObject coSlot = Build.Obj("SongSlot" + (_Index + 1), _Selector, 0f, 0.8f - _Index, -0.05f);
		coData._BoxCollider = Build.Box(coSlot, 5f, 0.9f, 0);
		coData._TextNumber = Build.Obj("Number", coSlot.transform).AddComponent<TextMesh>();
		coData._TextNameTime = Build.Obj("NameTime", coSlot.transform).AddComponent<TextMesh>();
		// Play, Delete and Share sit at x 0.8, 1.6 and 2.2. Their 0.5-wide boxes leave gaps of 0.3
		// and 0.1, inside the slot's 5-wide box and 0.05 in front of it.
		coData._BtnPlay = SongButton(coSlot, "ButtonPlay", 0.8f, out coData._HiglightBtnPlay);
		coData._BtnDelete = SongButton(coSlot, "ButtonDelete", 1.6f, out coData._HiglightBtnDelete);
		coData._BtnShare = SongButton(coSlot, "ButtonShare", 2.2f, out coData._HiglightBtnShare);
		return coData;
	}

	private static Collider SongButton(GameObject _Slot, string _Name, float _X, out GameObject _Highlight)
	{
		GameObject coButton = Build.Obj(_Name, _Slot.transform, _X, 0f, -0.05f);
		Build.Quad(coButton);
		_Highlight = Build.Obj("Highlight", coButton.transform);
		// The highlight starts hidden and holds no renderer.
		_Highlight.SetActive(false);
		return Build.Box(coButton, 0.5f, 0.5f, 0);
	}

	// Crystals, locked until enough play time (StageUnlocks.cs).
	public static void StageCrystals() { UnlockCrystals(); }

	// The moonwalk slider with its filters on the listener, locked until enough play time (StageUnlocks.cs).
	public static void StageFilters(Camera _Camera) { UnlockMoonwalk(_Camera); }

	// The placement hint: a hand and its animation, hidden until the wait is over.
	public static void StageTutorial()
	{
		Tutorial coTutorial = Build.Obj("Tutorial", null, 0f, -1f, -4.5f).AddComponent<Tutorial>();
		// Tutorial's wait is 3 s; the Place clip is attached before its object is deactivated.
		coTutorial._WaitTimeToEnable = 3f;
		GameObject coPlace = Build.Obj("Place", coTutorial.transform);
		Build.Quad(coPlace);
		coTutorial._AnimPlace = Build.Anim(coPlace, false, Build.Clip("Place", 1f));
		coPlace.SetActive(false);
		coTutorial._Hand = Build.Obj("Hand", coTutorial.transform);
		Build.Quad(coTutorial._Hand);
		coTutorial._Hand.SetActive(false);
	}

	// The lights above the stage.
	public static void StageLights()
	{
		// At z 2 the lights lie behind the slots at z 0.
		Transform coLights = Build.Obj("Lights", null, 0f, 3f, 2f).transform;
		for (int i = 0; i < 2; i++)
		{
			GameObject coSpot = Build.Obj("Spotlight" + (i + 1), coLights, i == 0 ? -4f : 4f, 0f, 0f);
			SpotlightController coSpotlight = coSpot.AddComponent<SpotlightController>();
			coSpotlight._Renderer = Build.Quad(coSpot);
			// The spotlights turn between -20 and 20 degrees about z.
			coSpotlight._RotMin = new Vector3(0f, 0f, -20f);
			coSpotlight._RotMax = new Vector3(0f, 0f, 20f);
			coSpotlight._RotateTime = 0.3f;
			coSpotlight._AlphaMin = 0.3f;
			coSpotlight._AlphaMax = 1f;
			// The first spotlight gets threshold 1 and the second 2, for flashing and bouncing
			// alike.
			coSpotlight._FlashTreshold = i + 1;
			coSpotlight._BounceTreshold = i + 1;
		}
		GameObject coGlow = Build.Obj("StageGlow", coLights);
		coGlow.AddComponent<Blinking>()._Renderers = new MeshRenderer[] { Build.Quad(coGlow) };
		GameObject coRythm = Build.Obj("Rythm", coLights, 0f, 1f, 0f);
		Build.Quad(coRythm);
		AlphaRythm coAlpha = coRythm.AddComponent<AlphaRythm>();
		coAlpha._Interval = 0.5f;
		coAlpha._IntervalRandomCount = 4;
		coAlpha._AlphaOn = 1f;
		coAlpha._FlashTime = 0.2f;
		AnimationStarter coStarter = Build.Obj("Flashes", coLights).AddComponent<AnimationStarter>();
		coStarter._Interval = 0.2f;
		coStarter._Animations = new Animation[3];
		for (int i = 0; i < coStarter._Animations.Length; i++)
			coStarter._Animations[i] = Build.Anim(Build.Obj("Flash" + (i + 1), coStarter.transform), false, Build.Clip("Flash", 0.3f));
		GameObject coAccel = Build.Obj("AccelLights", coLights, 0f, -1f, 0f);
		AccelLights coAccelLights = coAccel.AddComponent<AccelLights>();
		// The event time equals the clip length, so EvEndEntering is sent as the clip ends.
		coAccelLights._AnimEnter = Build.Anim(coAccel, false, Build.Clip("Enter", 0.5f, 0.5f, "EvEndEntering"));
		coAccelLights._MinPos = new Vector3(-1f, -1.5f, 0f);
		coAccelLights._MaxPos = new Vector3(1f, -0.5f, 0f);
		// It wakes up when its entrance ends.
		coAccelLights.enabled = false;
	}

	// The scripted arrangement: three loops of two monsters each.
	public static void StageScripted(Slot[] _Slots, GameObject[] _Prefabs)
	{
		ScriptedSong coScripted = Build.Obj("ScriptedSong", null).AddComponent<ScriptedSong>();
		coScripted._Loops = new ScriptedSong.SongData[3];
		for (int i = 0; i < coScripted._Loops.Length; i++)
		{
			coScripted._Loops[i] = new ScriptedSong.SongData();
			coScripted._Loops[i]._Monsters = new ScriptedSong.SongData2[2];
			for (int j = 0; j < 2; j++)
			{
				coScripted._Loops[i]._Monsters[j] = new ScriptedSong.SongData2();
				// The slot index is (i + 2j) % 4 and the monster index (i + j) % 4. Loop 0 puts
				// Drums and Bass in slots 1 and 3, loop 1 Bass and Keys in slots 2 and 4, loop 2
				// Keys and Voice in slots 3 and 1. An empty array would make the modulo throw.
				coScripted._Loops[i]._Monsters[j]._Slot = _Slots[(i + 2 * j) % _Slots.Length];
				coScripted._Loops[i]._Monsters[j]._MonsterName = _Prefabs[(i + j) % _Prefabs.Length];
			}
		}
	}

	// The stage menu bar along the top, the song dialogs, the quit confirm and the unlock notes,
	// all seen by the stage camera, and the DialogManager with GameInput.
	public static void StageDialogs(Camera _Camera, DialogSongSelector _Selector)
	{
		// Six buttons over width 9 give x -3.75, -2.25, -0.75, 0.75, 2.25 and 3.75. The names
		// start with digits, which Find accepts.
		DialogStageMenu coMenu = Build.Dialog<DialogStageMenu>("DialogStageMenu", -5f, 9f, 1f, "1.BtnRecord", "2.BtnFolder", "3.BtnPlayScripted", "4.BtnRandom", "5.BtnMainMenu", "Fredzel");
		coMenu.transform.localPosition = new Vector3(0f, 2.3f, -5f);
		// Each button is brought from y 0.5 to the bar's centre line.
		foreach (Collider coButton in coMenu._Buttons)
			coButton.transform.localPosition = new Vector3(coButton.transform.localPosition.x, 0f, -0.1f);
		coMenu._DialogSlotSelector = _Selector;
		// The glow is built inside MenuButton before its Fade, so the glow fades with the button.
		coMenu._BtnRecordFade = MenuButton(coMenu, "1.BtnRecord", out coMenu._BtnRecordGlow);
		Build.Anim(coMenu._BtnRecordGlow, false, Build.Clip("Glow", 1f));
		coMenu._BtnRecordDisabled = Build.Obj("Disabled", Build.Child(coMenu, "1.BtnRecord"));
		coMenu._BtnFolderFade = MenuButton(coMenu, "2.BtnFolder", out coMenu._BtnFolderGlow);
		coMenu._BtnPlayFade = MenuButton(coMenu, "3.BtnPlayScripted", out coMenu._BtnPlayGlow);
		coMenu._BtnRandomFade = MenuButton(coMenu, "4.BtnRandom", out coMenu._BtnRandomGlow);
		// GuiHide comes first and is the default clip.
		coMenu._AnimShow = Build.Anim(coMenu.gameObject, false, Build.Clip("GuiHide", 0.5f), Build.Clip("GuiShow", 0.5f));

		DialogNowPlaying coNowPlaying = Build.Dialog<DialogNowPlaying>("DialogNowPlaying", -5f, 4f, 1f, "ButtonStop");
		coNowPlaying.transform.localPosition = new Vector3(0f, 1.2f, -5f);
		Build.Child(coNowPlaying, "ButtonStop").localPosition = new Vector3(1.5f, 0f, -0.1f);
		coNowPlaying._SongName = Build.Obj("SongName", coNowPlaying.transform).AddComponent<TextMesh>();
		coNowPlaying._DialogInOut = Build.Fade(coNowPlaying.gameObject, true);

		// The same builder as in the main menu, smaller: YES at x -1 and NO at x 1, both at y
		// -0.25.
		DialogConfirm coConfirm = Build.Confirm(-6f, 4f, 2.5f);

		// The two unlock notes match the confirm in size and depth, each with one OK button, and
		// start hidden.
		DialogCrystalsAvailable coCristal = Build.Dialog<DialogCrystalsAvailable>("DialogCristal", -6f, 4f, 2.5f, "BtnOK");
		coCristal._DialogInOut = Build.Fade(coCristal.gameObject, true);
		DialogMoonWalkAvailable coMoonwalk = Build.Dialog<DialogMoonWalkAvailable>("DialogMoonwalk", -6f, 4f, 2.5f, "BtnOK");
		coMoonwalk._DialogInOut = Build.Fade(coMoonwalk.gameObject, true);

		GameObject coManager = Build.Obj("DialogManager", null);
		DialogManager coDialogs = coManager.AddComponent<DialogManager>();
		coDialogs._Camera = _Camera;
		// The selector built by StageSongs is listed here as well, between the menu bar and now
		// playing.
		coDialogs._Dialogs = new TDialog[] { coMenu, _Selector, coNowPlaying, coConfirm, coCristal, coMoonwalk };
		coManager.AddComponent<GameInput>()._DialogManager = coDialogs;
	}

	// A menu button that fades out while it cannot be used, with its glow.
	private static DialogInOut MenuButton(TDialog _Menu, string _Name, out GameObject _Glow)
	{
		// Throws if the menu has no child of that name, since Find then returns null.
		Transform coButton = Build.Child(_Menu, _Name);
		_Glow = Build.Obj("Glow", coButton);
		Build.Quad(_Glow);
		_Glow.SetActive(false);
		// Hide on awake is false, so the buttons start shown.
		return Build.Fade(coButton.gameObject, false);
	}
}
