/*
 * Plays stage 1 through Program commands, checking SongsManager, the selector's slots, the
 * SongName_2_n and SongLength_2_n keys and the Song_2_n.dat files under persistentDataPath.
 * Helpers enter the stage, drag a monster and record a take. Each test ends by checking that no
 * exception reached the log. The failure cases put a directory at the song file's path or write a
 * file too short to load, and expect the error alert.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// Songs in stage 1 from the start: record a take, name and save it, replay it, stop it and delete it,
// through the stage menu, the song selector, the on-screen keyboard and the now-playing dialog.
public class SongsTests : GameTest
{
	/// <summary>
	/// Boots the game, waits seven seconds to reach the main menu, then enters stage 1.
	/// </summary>
	private void StartStage()
	{
		Program.Start(m_sDataPath);
		Program.Command("wait 7");
		EnterStage();
	}

	/// <summary>
	/// Taps the stage button from the main menu and waits out the load; input must be active
	/// afterwards.
	/// </summary>
	private static void EnterStage()
	{
		Program.Command("tap ButtonStage1");
		Program.Command("wait 4");
		Assert.Equal("Game_music01", Application.loadedLevelName);
		Assert.True(GameInput.IsActive);
	}

	// Every job runs without an exception logged.
	private static void Clean() { Assert.DoesNotContain(Driver.Log, s => s.StartsWith("Exception")); }

	/// <summary>
	/// Looks the monster up by name through MonsterManager's indexer.
	/// </summary>
	private static Item Monster(string _Name) { return MonsterManager.singleton[_Name]; }

	private static DialogSongSelector Selector { get { return (DialogSongSelector)DialogManager.singleton["DialogSongSelector"]; } }

	private static bool Open(string _Dialog) { return DialogManager.singleton.IsDialogVisible(_Dialog); }

	/// <summary>
	/// Presses on the monster's clone, moves to the target and releases, then waits a second for
	/// the drop to settle.
	/// </summary>
	private static void Drag(string _Monster, string _To)
	{
		Program.Command("down " + _Monster + "(Clone)");
		Program.Command("move " + _To);
		Program.Command("up");
		Program.Command("wait 1");
	}

	// Records Bass dragged onto Slot1 and saves the take under the typed name.
	private static void RecordTake(string _Name)
	{
		// The first tap starts recording and the second stops it. The selector's keyboard then
		// takes the typed name, which is saved after two seconds.
		Program.Command("tap 1.BtnRecord");
		Drag("Bass", "Slot1");
		Program.Command("tap 1.BtnRecord");
		Program.Command("wait 2");
		Program.Command("type " + _Name);
		Program.Command("wait 2");
	}

	[Fact]
	public void RecordedTakeSavedUnderTypedNameSurvivesReloadAndReplays()
	{
		StartStage();
		Program.Command("tap 1.BtnRecord");
		Assert.True(SongsManager.singleton.IsRecording);
		Program.Command("wait 1");
		// The timer counts down: one second into the default maximum it reads 1:59, while with a
		// 2-second maximum it ends at 0:00.
		Assert.Equal("1:59", SongsManager.singleton._TextRecTimer.text);
		Assert.True(SongsManager.singleton._ScaleInOutRecTimer.Visible);
		Program.Command("down Bass(Clone)");
		Program.Command("move Slot1");
		// The position before release is kept so that playback can later be checked to pass
		// through it.
		Vector3 vDragged = Monster("Bass").transform.position;
		Program.Command("up");
		Program.Command("wait 1");
		Assert.True(Monster("Bass").IsOnStage);
		Program.Command("tap 1.BtnRecord");
		Assert.False(SongsManager.singleton.IsRecording);
		Program.Command("wait 2");
		Assert.False(Monster("Bass").IsOnStage);
		// Stopping sends the monster home: off stage and back at y -3.
		Assert.Equal(-3f, Monster("Bass").transform.position.y, 3);
		Assert.True(Open("DialogSongSelector"));
		// The keyboard opens with New Song 1 as the suggested name.
		Assert.Contains("[Keyboard] New Song 1", Driver.Log);
		// A tap on the selector beside the slots while the keyboard is open.
		Vector3 vBeside = DialogManager.singleton._Camera.WorldToScreenPoint(Selector.transform.TransformPoint(new Vector3(-2.8f, 0f, 0f)));
		// The tapped point is given in screen pixels; the name typed next must still reach slot 0.
		Program.Command("tap " + (int)vBeside.x + " " + (int)vBeside.y);
		Program.Command("type My Take");
		Program.Command("wait 2");
		// The first take goes to slot 0, under the _2_0 keys and file.
		Assert.Equal("My Take", PlayerPrefs.GetString("SongName_2_0", ""));
		float fLength = PlayerPrefs.GetFloat("SongLength_2_0", 0f);
		Assert.InRange(fLength, 2f, 4f);
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Song_2_0.dat")));
		// The label shows the name and the length rounded to whole seconds, so 3.2 reads (00:03).
		// The single-digit format holds because the length lies between 2 and 4.
		Assert.Equal("<color=#000000>My Take\n(00:0" + Mathf.RoundToInt(fLength) + ")</color>", Selector._Slots[0]._TextNameTime.text);
		Assert.False(Selector._Slots[0].IsEmpty);

		// Back to the menu and into the stage again.
		Program.Command("tap BtnClose");
		// Opens the panel, asks for the main menu and confirms with YES; EnterStage then loads the
		// stage again.
		Program.Command("tap Fredzel");
		Program.Command("wait 1");
		Program.Command("tap 5.BtnMainMenu");
		Program.Command("wait 1");
		Program.Command("tap YES");
		Program.Command("wait 3");
		EnterStage();
		Assert.False(Selector._Slots[0].IsEmpty);
		// The folder button opens the selector. ButtonPlay replays slot 0 and swaps the selector
		// for the now-playing dialog.
		Program.Command("tap 2.BtnFolder");
		Program.Command("wait 1");
		Program.Command("tap ButtonPlay");
		Program.Command("wait 1");
		Assert.True(SongsManager.singleton.IsPlayingRecordedSong);
		Assert.True(Open("DialogNowPlaying"));
		Assert.False(Open("DialogSongSelector"));
		Assert.Equal(-3f, Monster("Bass").transform.position.y, 3);
		// Bass follows its keyframes through the dragged point and plays while in the trigger.
		float fNearest = float.MaxValue, fLoudest = 0f;
		// Over 45 single steps, Bass must come within 0.05 of the dragged point at some step and
		// its volume must pass 0.9 at some step.
		for (int i = 0; i < 45; i++)
		{
			Driver.Step();
			fNearest = Mathf.Min(fNearest, Vector3.Distance(vDragged, Monster("Bass").transform.position));
			fLoudest = Mathf.Max(fLoudest, Monster("Bass").COAudio.volume);
		}
		Assert.InRange(fNearest, 0f, 0.05f);
		Assert.True(fLoudest > 0.9f);
		// The label shows elapsed time over total, 00:02 of the rounded length.
		Assert.Equal("<color=#000000>My Take (00:02 / 00:0" + Mathf.RoundToInt(fLength) + ")</color>", ((DialogNowPlaying)DialogManager.singleton["DialogNowPlaying"])._SongName.text);
		// Two more seconds pass the end of the take: playback stops, the dialog closes and Bass is
		// home.
		Program.Command("wait 2");
		Assert.False(SongsManager.singleton.IsPlayingRecordedSong);
		Assert.False(Open("DialogNowPlaying"));
		Assert.Equal(-3f, Monster("Bass").transform.position.y, 3);
		Clean();
	}

	[Fact]
	public void StopEndsPlaybackAndSendsTheMonstersHome()
	{
		StartStage();
		RecordTake("Short");
		// The slot just saved stays loaded: it replays without reading its file.
		File.Delete(Path.Combine(Application.persistentDataPath, "Song_2_0.dat"));
		Program.Command("tap BtnClose");
		Program.Command("tap 2.BtnFolder");
		Program.Command("wait 1");
		Program.Command("tap ButtonPlay");
		Program.Command("wait 1.5");
		// Halfway through playback Bass has risen above -2, and the record button's fade is
		// hidden.
		Assert.True(Monster("Bass").transform.position.y > -2f);
		Assert.False(DialogManager.singleton["DialogStageMenu"].GetComponent<DialogStageMenu>()._BtnRecordFade.Visible);
		// Stop ends playback at once. A second later the dialog is gone, Bass is home and off
		// stage, and the record button shows again.
		Program.Command("tap ButtonStop");
		Assert.False(SongsManager.singleton.IsPlayingRecordedSong);
		Program.Command("wait 1");
		Assert.False(Open("DialogNowPlaying"));
		Assert.Equal(-3f, Monster("Bass").transform.position.y, 3);
		Assert.False(Monster("Bass").IsOnStage);
		Assert.True(DialogManager.singleton["DialogStageMenu"].GetComponent<DialogStageMenu>()._BtnRecordFade.Visible);
		Clean();
	}

	[Fact]
	public void DeleteAsksFirstEmptiesTheSlotAndLetsAFullSelectorRecordAgain()
	{
		Program.Start(m_sDataPath);
		Program.Command("wait 7");
		// Fills slots 0 to 2 with 61-second takes before entering the stage, so the selector reads
		// them on entry.
		for (int i = 0; i < 3; i++)
		{
			PlayerPrefs.SetString("SongName_2_" + i, "Take " + i);
			PlayerPrefs.SetFloat("SongLength_2_" + i, 61f);
		}
		EnterStage();
		DialogStageMenu coMenu = (DialogStageMenu)DialogManager.singleton["DialogStageMenu"];
		// With no empty slot the record button shows its disabled cover. 61 seconds is displayed
		// as 01:01.
		Assert.True(coMenu._BtnRecordDisabled.activeSelf);
		Assert.Equal("<color=#000000>Take 2\n(01:01)</color>", Selector._Slots[2]._TextNameTime.text);

		// With every slot full, record opens the selector to delete one first.
		Program.Command("tap 1.BtnRecord");
		Program.Command("wait 1");
		// Recording does not start; instead the selector opens with DeleteSongToRecord set.
		Assert.False(SongsManager.singleton.IsRecording);
		Assert.True(Open("DialogSongSelector"));
		Assert.True(Selector.DeleteSongToRecord);
		// Delete asks through DialogConfirm with the delete text. NO leaves all slots and slot 2's
		// length as they were.
		Program.Command("tap ButtonDelete");
		Program.Command("wait 1");
		Assert.True(Open("DialogConfirm"));
		Assert.True(GameObject.Find("DialogConfirm/TextDeleteSong").activeSelf);
		Program.Command("tap NO");
		Program.Command("wait 1");
		Assert.False(Open("DialogConfirm"));
		Assert.Equal(-1, Selector.GetFirstEmptySlot());
		Assert.Equal(61f, PlayerPrefs.GetFloat("SongLength_2_2", 0f));

		// YES empties slot 2, writes 0 as its length and lifts the disabled cover, but recording
		// still waits.
		Program.Command("tap ButtonDelete");
		Program.Command("wait 1");
		Program.Command("tap YES");
		Program.Command("wait 1");
		Assert.Equal(2, Selector.GetFirstEmptySlot());
		Assert.Equal("<color=#000000>Empty\n(00:00)</color>", Selector._Slots[2]._TextNameTime.text);
		Assert.Equal(0f, PlayerPrefs.GetFloat("SongLength_2_2", -1f));
		Assert.False(coMenu._BtnRecordDisabled.activeSelf);
		Assert.False(SongsManager.singleton.IsRecording);

		// Closing the selector starts the recording into the freed slot.
		Program.Command("tap BtnClose");
		Program.Command("wait 1");
		Assert.True(SongsManager.singleton.IsRecording);
		Assert.False(Selector.DeleteSongToRecord);
		Clean();
	}

	[Fact]
	public void TakeStoppedAtMaxTimeThatFailsToSaveShowsTheAlert()
	{
		StartStage();
		// A directory at the song file's path makes the save of the take fail.
		Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "Song_2_0.dat"));
		// A 2-second maximum ends the take by itself within the 3-second wait, leaving the timer
		// at 0:00.
		SongsManager.singleton._MaxRecTime = 2f;
		Program.Command("tap 1.BtnRecord");
		Program.Command("wait 3");
		Assert.False(SongsManager.singleton.IsRecording);
		Assert.Equal("0:00", SongsManager.singleton._TextRecTimer.text);
		Assert.True(Open("DialogSongSelector"));
		// The typed name is cut to its first 16 characters.
		Program.Command("type A name longer than sixteen");
		Program.Command("wait 2");
		Assert.Equal("A name longer th", PlayerPrefs.GetString("SongName_2_0", ""));
		// The failed save shows the Error! alert and leaves the length at 0, though the name is
		// already stored.
		Assert.Equal("Error!", EtceteraStandIn.OpenAlertTitle);
		Assert.Contains("[Alert] Error!: Unable to save song! [OK]", Driver.Log);
		Assert.Equal(0f, PlayerPrefs.GetFloat("SongLength_2_0", -1f));
		// Pressing OK on the alert returns the scene state, with the selector and stage menu still
		// open.
		Assert.Equal("scene: Game_music01 | dialogs: DialogSongSelector, DialogStageMenu", Program.Command("button OK"));
		Clean();
	}

	[Fact]
	public void ShortSongFileFailsToLoadWithTheAlert()
	{
		Program.Start(m_sDataPath);
		Program.Command("wait 7");
		PlayerPrefs.SetString("SongName_2_0", "Cut");
		PlayerPrefs.SetFloat("SongLength_2_0", 5f);
		// The file holds only the four bytes of the int 3, while the stored length says 5 seconds;
		// loading it must fail.
		File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "Song_2_0.dat"), BitConverter.GetBytes(3));
		EnterStage();
		Program.Command("tap 2.BtnFolder");
		Program.Command("wait 1");
		Program.Command("tap ButtonPlay");
		Program.Command("wait 1");
		// The load failure shows the alert and starts no playback. The selector stays open and
		// input stays active.
		Assert.Contains("[Alert] Error!: Unable to load song! [OK]", Driver.Log);
		Assert.False(SongsManager.singleton.IsPlayingRecordedSong);
		Assert.False(Open("DialogNowPlaying"));
		Assert.True(Open("DialogSongSelector"));
		Assert.True(GameInput.IsActive);
		Clean();
	}
}
