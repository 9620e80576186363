/*
 * StageTest starts stage 1 from a fresh boot. It gives its subclasses lookups for monsters and
 * slots, a drag helper, a text readout of the line-up, and WaitLoop, which steps frames until
 * Synchro counts a new loop. StageTests checks the loading percentages, drops on free and taken
 * slots, the loop count at the master track's wrap with the clap kept in phase, the panel toggled
 * by Fredzel, and both ways of asking to quit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Stage 1 from the start (title, main menu, "ButtonStage1"), through the player's builders.
public abstract class StageTest : GameTest
{
	/// <summary>
	/// Seven seconds reach the main menu, then four cover the stage load and the fade before input
	/// opens.
	/// </summary>
	protected void StartStage()
	{
		Program.Start(m_sDataPath);
		Program.Command("wait 7");
		Program.Command("tap ButtonStage1");
		Program.Command("wait 4");
		Assert.Equal("Game_music01", Application.loadedLevelName);
		Assert.True(GameInput.IsActive);
	}

	protected static Item Monster(string _Name) { return MonsterManager.singleton[_Name]; }

	/// <summary>
	/// Finds the slot by its path under SlotManager. An unknown name makes GetComponent throw on
	/// null.
	/// </summary>
	protected static Slot Slot(string _Name) { return GameObject.Find("SlotManager/" + _Name).GetComponent<Slot>(); }

	protected static void Drag(string _Monster, string _To)
	{
		Program.Command("down " + _Monster + "(Clone)");
		Program.Command("move " + _To);
		Program.Command("up");
		Program.Command("wait 1");
	}

	// The monsters on stage, each with its slot, in MonsterManager's order.
	protected static string OnStage()
	{
		// Strips (Clone) so that entries read like Drums@Slot1. An empty stage gives an empty
		// string.
		List<string> vOn = new List<string>();
		foreach (Item coMonster in MonsterManager.singleton._Monsters)
			if (coMonster.IsOnStage)
				vOn.Add(coMonster.name.Replace("(Clone)", "") + "@" + coMonster.COSlot.name);
		return string.Join(" ", vOn);
	}

	protected static void WaitLoop()
	{
		// Steps single frames until the loop counter changes, returning just after the next loop
		// begins. It does not return if the counter stops.
		int nLoops = Synchro.singleton.Loops;
		while (Synchro.singleton.Loops == nLoops)
			Driver.Step();
	}
}

// Loading, dragging monsters onto slots, the sync of the tracks, the stage menu and quitting.
public class StageTests : StageTest
{
	[Fact]
	public void StageLoadCountsToFullThenOpensInputAndMonstersFall()
	{
		Program.Start(m_sDataPath);
		Program.Command("wait 7");
		Program.Command("tap ButtonStage1");
		// Right after the tap, input is off and MenuTalerz animates.
		Assert.False(GameInput.IsActive);
		Assert.True(GameObject.Find("MenuTalerz").GetComponent<Animation>().isPlaying);
		// Steps frame by frame so that no percentage shown is missed.
		while (Application.loadedLevelName != "Game_music01")
			Driver.Step();
		List<string> vShown = new List<string>();
		// Records each change of the percent text until it hides. The Count check takes at least
		// one reading, even if the text starts hidden.
		while (FadeScreen.singleton._PercentLoaded.gameObject.activeSelf || vShown.Count == 0)
		{
			Driver.Step();
			if (vShown.Count == 0 || vShown[vShown.Count - 1] != FadeScreen.singleton._PercentLoaded.text)
				vShown.Add(FadeScreen.singleton._PercentLoaded.text);
		}
		// Four monsters and eight chimes (two a crystal), one of each a frame.
		Assert.Equal(new[] { "0%", "8%", "25%", "42%", "58%", "67%", "75%", "83%", "92%", "100%" }, vShown);
		// Twelve items in all, so each reading is the number loaded out of 12, rounded: 1 shows
		// 8%, 5 shows 42%. When loading ends, input is still off and Bass waits above at y 5.
		Assert.False(GameInput.IsActive);
		Assert.Equal(5f, Monster("Bass").transform.position.y);

		// Two seconds later input opens and every monster has fallen home to y -3, its track
		// playing at volume 0.
		Program.Command("wait 2");
		Assert.True(GameInput.IsActive);
		foreach (Item coMonster in MonsterManager.singleton._Monsters)
		{
			Assert.True(coMonster.COAudio.isPlaying);
			Assert.Equal(0f, coMonster.COAudio.volume);
			Assert.Equal(-3f, coMonster.transform.position.y, 3);
		}
	}

	[Fact]
	public void DragOntoSlotPlaysAndDragOffSilences()
	{
		StartStage();
		List<Item> vPlaced = new List<Item>();
		Action<Item> fnPlaced = vPlaced.Add;
		// Unhooked in finally so that the handler does not outlive the test.
		Item.EventMonsterInTheSlot += fnPlaced;
		try
		{
			Program.Command("wait 3");
			// Before any drop the tutorial hand shows, the stage glow is absent and the spotlight
			// tint's alpha is below zero.
			Assert.NotNull(GameObject.Find("Tutorial/Hand"));
			Assert.Null(GameObject.Find("Lights/StageGlow"));
			Material coSpot = GameObject.Find("Lights/Spotlight1").GetComponent<Renderer>().material;
			Assert.True(coSpot.GetColor("_TintColor").a < 0f);
			Item coDrums = Monster("Drums");
			// The drop links slot and monster both ways, turns the track up, starts Jump and
			// raises the event once. The tutorial then goes and the lights come up.
			Drag("Drums", "Slot2");
			Assert.Equal(Slot("Slot2"), coDrums.COSlot);
			Assert.Equal(coDrums, Slot("Slot2").COMonsterOnSlot);
			Assert.True(coDrums.COAudio.volume > 0.99f);
			Assert.True(coDrums._AnimBouncing.IsPlaying("Jump"));
			Assert.Equal(new[] { coDrums }, vPlaced);
			Assert.Null(GameObject.Find("Tutorial"));
			Assert.NotNull(GameObject.Find("Lights/StageGlow"));
			Assert.True(coSpot.GetColor("_TintColor").a >= 0.3f);

			// A drop at screen point 640,60, away from the slots, sends Drums home silent.
			Drag("Drums", "640 60");
			Assert.False(coDrums.IsOnStage);
			Assert.Null(Slot("Slot2").COMonsterOnSlot);
			Assert.Equal(0f, coDrums.COAudio.volume);
			Assert.Equal(-3f, coDrums.transform.position.y, 3);
		}
		finally { Item.EventMonsterInTheSlot -= fnPlaced; }
	}

	[Fact]
	public void DropOnTakenSlotSwapsTheMonsters()
	{
		StartStage();
		// Moving Bass from Slot2 onto Drums' Slot1 swaps the two, and both keep playing.
		Drag("Drums", "Slot1");
		Drag("Bass", "Slot2");
		Drag("Bass", "Slot1");
		Assert.Equal("Drums@Slot2 Bass@Slot1", OnStage());
		Assert.Equal(Monster("Drums"), Slot("Slot2").COMonsterOnSlot);
		Assert.True(Monster("Drums").COAudio.volume > 0.99f);
		Assert.Equal(2, MonsterManager.singleton.NumPlayingMonsters);
	}

	[Fact]
	public void DropFromHomeOnTakenSlotSendsTheOccupantHome()
	{
		StartStage();
		// A monster dragged from home onto a taken slot takes it, and the occupant goes home
		// instead of swapping.
		Drag("Drums", "Slot1");
		Drag("Bass", "Slot1");
		Assert.Equal("Bass@Slot1", OnStage());
		Assert.Equal(-3f, Monster("Drums").transform.position.y, 3);
	}

	[Fact]
	public void LoopIsCountedAtTheMasterWrapAndClapKeepsInPhase()
	{
		StartStage();
		// The drums' track is the master, and the clap runs on the same sample.
		AudioSource coMaster = Synchro.singleton.Master;
		Assert.Equal(Monster("Drums").COAudio, coMaster);
		AudioSource coClap = Synchro.singleton._AudioKlaskanie._AudioSource;
		Assert.True(coClap.isPlaying);
		Assert.Equal(coMaster.timeSamples, coClap.timeSamples);

		List<int> vLoops = new List<int>();
		Action<int, int> fnLoop = (n, s) => vLoops.Add(n);
		Synchro.EventLoop += fnLoop;
		try
		{
			// Steps while the master's sample position keeps rising, so the first drop marks the
			// wrap. No loop event may fire before it, and one step later the event carries the
			// next count.
			int nLoops = Synchro.singleton.Loops;
			int nPrevious = coMaster.timeSamples;
			while (coMaster.timeSamples >= nPrevious)
			{
				Assert.Empty(vLoops);
				nPrevious = coMaster.timeSamples;
				Driver.Step();
			}
			Driver.Step();
			Assert.Equal(new[] { nLoops + 1 }, vLoops);
		}
		finally { Synchro.EventLoop -= fnLoop; }
		// Six seconds later the clap has stopped.
		Program.Command("wait 6");
		Assert.False(coClap.isPlaying);
	}

	[Fact]
	public void FredzelShowsAndHidesThePanel()
	{
		StartStage();
		// Each tap on Fredzel plays the other panel animation: GuiShow first, then GuiHide a
		// second later.
		Animation coShow = DialogManager.singleton["DialogStageMenu"].GetComponent<Animation>();
		Program.Command("tap Fredzel");
		Assert.True(coShow.IsPlaying("GuiShow"));
		Program.Command("wait 1");
		Program.Command("tap Fredzel");
		Assert.True(coShow.IsPlaying("GuiHide"));
	}

	[Fact]
	public void EscapeAsksToQuitWithThePanelHidden()
	{
		StartStage();
		// Escape opens the quit dialog without the panel showing; a second Escape closes it and
		// the stage stays loaded.
		Program.Command("key Escape");
		Program.Command("wait 1");
		Assert.True(DialogManager.singleton.IsDialogVisible("DialogConfirm"));
		Program.Command("key Escape");
		Program.Command("wait 1");
		Assert.False(DialogManager.singleton.IsDialogVisible("DialogConfirm"));
		Assert.Equal("Game_music01", Application.loadedLevelName);
	}

	[Fact]
	public void QuitAsksOnceThePanelIsShownAndYesReturnsToMenuWithPlayTime()
	{
		StartStage();
		// The first tap only shows the panel. The second asks to quit with the quit-stage text and
		// disables MonsterManager until NO.
		Program.Command("tap 5.BtnMainMenu");
		Program.Command("wait 1");
		Assert.False(DialogManager.singleton.IsDialogVisible("DialogConfirm"));
		Program.Command("tap 5.BtnMainMenu");
		Program.Command("wait 1");
		Assert.True(DialogManager.singleton.IsDialogVisible("DialogConfirm"));
		Assert.True(GameObject.Find("DialogConfirm/TextQuitStage").activeSelf);
		Assert.False(MonsterManager.singleton.enabled);
		Program.Command("tap NO");
		Program.Command("wait 1");
		Assert.False(DialogManager.singleton.IsDialogVisible("DialogConfirm"));
		Assert.True(MonsterManager.singleton.enabled);
		// After NO the stage takes drops again.
		Drag("Keys", "Slot3");
		Assert.True(Monster("Keys").IsOnStage);

		Program.Command("tap 5.BtnMainMenu");
		Program.Command("wait 1");
		// YES stores the time played, between 7 and 12 seconds for this run. Three seconds later
		// the main menu is back with input on.
		Program.Command("tap YES");
		Assert.InRange(PlayerPrefs.GetFloat("PlayedTime", 0f), 7f, 12f);
		Program.Command("wait 3");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.True(GameInput.IsActive);
		Assert.True(DialogManager.singleton.IsDialogVisible("DialogMainMenu"));
	}
}
