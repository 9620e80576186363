/*
 * Drives the stage menu's random and scripted buttons. First it calls MonsterManager's private
 * pick method enough times to compare the counts with each monster's weight. It then follows the
 * stage loop by loop with WaitLoop, comparing the line-ups from OnStage.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The stage's random mode and its scripted arrangement, from the stage menu.
public class StageModeTests : StageTest
{
	[Fact]
	public void RandomModePlacesOneAtOnceThenChangesMonstersEachLoopUntilPlayIsPressed()
	{
		StartStage();
		// Picks from an empty stage share out as the monsters' weights.
		UnityEngine.Random.seed = 1;
		// 4000 calls through reflection, each pick sent home again so the next call also starts
		// empty. A monster with weight 3 must land between 1100 and 1300 picks.
		System.Reflection.MethodInfo coPick = typeof(MonsterManager).GetMethod("ActionAddMonsterToScene", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
		int[] vPicks = new int[4];
		for (int i = 0; i < 4000; i++)
		{
			Item coPicked = (Item)coPick.Invoke(MonsterManager.singleton, null);
			vPicks[System.Array.IndexOf(MonsterManager.singleton._Monsters, coPicked)]++;
			coPicked.SetOnInitPos();
		}
		for (int i = 0; i < 4; i++)
			Assert.InRange(vPicks[i], MonsterManager.singleton._Monsters[i]._RandomSongValue * 400 - 100, MonsterManager.singleton._Monsters[i]._RandomSongValue * 400 + 100);
		// A fixed seed keeps the random placements below repeatable.
		UnityEngine.Random.seed = 3;
		WaitLoop();
		Program.Command("tap 4.BtnRandom");
		Assert.True(MonsterManager.singleton.RandomEnabled);
		Assert.NotNull(GameObject.Find("DialogStageMenu/4.BtnRandom/Glow"));
		// Turning random on places one monster at once and lights the button's glow.
		Assert.Equal(1, MonsterManager.singleton.NumMonstersOnStage);

		HashSet<string> vSeen = new HashSet<string>();
		// Over six loops the stage keeps between one and four monsters, and more than three
		// different line-ups appear.
		for (int i = 0; i < 6; i++)
		{
			WaitLoop();
			Assert.InRange(MonsterManager.singleton.NumMonstersOnStage, 1, 4);
			vSeen.Add(OnStage());
		}
		Assert.True(vSeen.Count > 3);

		// The scripted play button turns random off and removes the glow.
		Program.Command("tap 3.BtnPlayScripted");
		Assert.False(MonsterManager.singleton.RandomEnabled);
		Assert.Null(GameObject.Find("DialogStageMenu/4.BtnRandom/Glow"));
	}

	[Fact]
	public void InRandomModeAMonsterGoesHomeAfterItsLoops()
	{
		StartStage();
		MonsterManager.singleton._RandomNumLoops = 100;
		WaitLoop();
		Program.Command("tap 4.BtnRandom");
		// With _RandomNumLoops at 100, the monster placed on random is still there after one loop
		// and gone after the next.
		string sPlaced = OnStage();
		WaitLoop();
		Assert.Equal(sPlaced, OnStage());
		WaitLoop();
		Assert.Equal("", OnStage());
	}

	[Fact]
	public void ScriptedArrangementPlacesLoopByLoopWrapsAndStopsOnRandom()
	{
		StartStage();
		// Voice dropped on Slot2 does not carry over: the arrangement's first loop holds only
		// Drums and Bass.
		Drag("Voice", "Slot2");
		WaitLoop();
		Program.Command("tap 3.BtnPlayScripted");
		Assert.Equal("Drums@Slot1 Bass@Slot3", OnStage());
		WaitLoop();
		Assert.Equal("Bass@Slot2 Keys@Slot4", OnStage());
		WaitLoop();
		Assert.Equal("Keys@Slot3 Voice@Slot1", OnStage());
		WaitLoop();
		// After three line-ups the arrangement wraps back to its first.
		Assert.Equal("Drums@Slot1 Bass@Slot3", OnStage());

		// Turning random on and off again leaves the arrangement stopped, so two more loops change
		// nothing.
		Program.Command("tap 4.BtnRandom");
		Program.Command("tap 4.BtnRandom");
		Assert.False(MonsterManager.singleton.RandomEnabled);
		string sStage = OnStage();
		WaitLoop();
		WaitLoop();
		Assert.Equal(sStage, OnStage());
	}
}
