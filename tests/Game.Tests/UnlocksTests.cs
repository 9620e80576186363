using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The crystals and the moonwalk slider of stage 1, unlocked by play time (through the player's stage
// builder, from the start), and the older slider LowHiPasFilter in a test's own scene.
public class UnlocksTests : GameTest
{
	// Stage 1 from the start with the given play time and unlock flags; returns when the fade ends.
	private void StartStage(float _PlayedTime, int _CrystalsEnabled, int _MoonwalkEnabled = 0)
	{
		Program.Start(m_sDataPath);
		PlayerPrefs.SetFloat("PlayedTime", _PlayedTime);
		PlayerPrefs.SetInt("CrystalsEnabled", _CrystalsEnabled);
		PlayerPrefs.SetInt("MoonwalkEnabled", _MoonwalkEnabled);
		Program.Command("wait 7");
		Program.Command("tap ButtonStage1");
		while (!GameInput.IsActive)
			Driver.Step();
		Assert.Equal("Game_music01", Application.loadedLevelName);
	}

	private static List<AudioSource> Chimes(bool _Playing)
	{
		List<AudioSource> vChimes = new List<AudioSource>();
		foreach (AudioSource coSource in UnityEngine.Object.FindObjectOfType<CrystalsManager>().GetComponentsInChildren<AudioSource>())
			if (coSource.isPlaying || !_Playing)
				vChimes.Add(coSource);
		return vChimes;
	}

	private static GameObject Glow(int _Crystal) { return GameObject.Find("CrystalsManager/Crystal" + _Crystal).transform.Find("Glow").gameObject; }

	[Fact]
	public void CrystalsUnlockFromPlayTimeAndATouchPlaysTheChimeOfTheSampleRange()
	{
		StartStage(60f, 0);
		Assert.Equal(1, PlayerPrefs.GetInt("CrystalsEnabled", 0));
		Assert.NotNull(GameObject.Find("CrystalsManager/Crystal4"));
		Program.Command("wait 3");
		// The show hit each crystal once, then the note opened; the moonwalk stays locked.
		Assert.Equal(4, Chimes(false).Count);
		Assert.True(DialogManager.singleton.IsDialogVisible("DialogCristal"));
		Assert.Null(GameObject.Find("DialogAudioFilters"));
		Program.Command("tap BtnOK");
		Program.Command("wait 1");
		Assert.False(DialogManager.singleton.IsDialogVisible("DialogCristal"));

		AudioSource coMaster = Synchro.singleton.Master;
		while (coMaster.timeSamples < 45000)
			Driver.Step();
		Program.Command("tap Crystal2");
		List<AudioSource> vPlaying = Chimes(true);
		Assert.Single(vPlaying);
		Assert.Equal("Chime2b", vPlaying[0].clip.name);
		Assert.Equal(0.5f, vPlaying[0].volume);
		// The glow fades along its curve, 0.1 s of 0.5 s in.
		Assert.Equal(0.8f, Glow(2).GetComponent<MeshFilter>().mesh.colors[0].a, 3);
		Program.Command("wait 1");
		Assert.False(Glow(2).activeSelf);
		Assert.Empty(Chimes(true));
	}

	[Fact]
	public void OnceUnlockedSlideOverCrystalsPlaysAtMostMaxLouderWithMonstersOnStage()
	{
		// Both unlocked before: no show, no notes, the slider is there at once.
		StartStage(60f, 1, 1);
		Assert.NotNull(GameObject.Find("DialogAudioFilters"));
		Program.Command("wait 3");
		Assert.Empty(Chimes(false));
		Assert.False(DialogManager.singleton.IsDialogVisible("DialogCristal"));
		Assert.False(DialogManager.singleton.IsDialogVisible("DialogMoonwalk"));
		Program.Command("down Drums(Clone)");
		Program.Command("move Slot1");
		Program.Command("up");
		Program.Command("wait 1");

		Program.Command("down Crystal1");
		Program.Command("move Crystal2");
		Program.Command("move Crystal3");
		Program.Command("move Crystal4");
		Program.Command("up");
		List<AudioSource> vPlaying = Chimes(true);
		Assert.Equal(3, vPlaying.Count);
		Assert.All(vPlaying, s => Assert.Equal(0.625f, s.volume));
		Assert.True(Glow(3).activeSelf);
		Assert.False(Glow(4).activeSelf);
	}

	[Fact]
	public void MoonwalkSliderDragSweepsTheCutoffsAndGlidesBackFacingFront()
	{
		int nUnlocked = 0;
		Action fnUnlocked = () => nUnlocked++;
		DialogAudioFilters.EventMoonwalkUnlocked += fnUnlocked;
		try
		{
			StartStage(120f, 1);
			Assert.Null(GameObject.Find("DialogAudioFilters"));
			Program.Command("wait 2.5");
			Assert.Equal(1, nUnlocked);
		}
		finally { DialogAudioFilters.EventMoonwalkUnlocked -= fnUnlocked; }
		Assert.Equal(1, PlayerPrefs.GetInt("MoonwalkEnabled", 0));
		Assert.True(DialogManager.singleton.IsDialogVisible("DialogMoonwalk"));
		Program.Command("tap BtnOK");
		Program.Command("wait 1");
		Assert.False(DialogManager.singleton.IsDialogVisible("DialogMoonwalk"));

		DialogAudioFilters coFilters = UnityEngine.Object.FindObjectOfType<DialogAudioFilters>();
		MichaelJacksonScript coDancer = coFilters._MichelJackson;
		IDT_MeshQuad coBody = coDancer._Body.GetComponent<IDT_MeshQuad>();
		Vector2 vAt;
		Assert.True(Program.Point("Michael", out vAt));
		Program.Command("down Michael");
		// 63 px at the drag's depth of 22 is 2 units to the left, half way to the limit.
		Driver.TouchMove(vAt - new Vector2(63f, 0f));
		Driver.Steps(3);
		Assert.Equal(-2f, coFilters._ButtonSlider.localPosition.x, 1);
		Assert.InRange(coFilters._LowPasFilter.cutoffFrequency, 10900f, 11100f);
		Assert.Equal(10f, coFilters._HighPasFilter.cutoffFrequency);
		Assert.Equal(coDancer._FaceRectFront, coBody._UVs);
		Assert.True(GameObject.Find("DialogAudioFilters/Tile2").renderer.enabled);

		// Released, he moonwalks back facing left, then faces front.
		Program.Command("up");
		Assert.Equal(coDancer._FaceRectLeft, coBody._UVs);
		Assert.InRange(coFilters._LowPasFilter.cutoffFrequency, 11100f, 21999f);
		Program.Command("wait 1");
		Assert.Equal(0f, coFilters._ButtonSlider.localPosition.x);
		Assert.Equal(22000f, coFilters._LowPasFilter.cutoffFrequency);
		Assert.Equal(coDancer._FaceRectFront, coBody._UVs);
		Program.Command("key R");
		Assert.Equal(coDancer._FaceRectRight, coBody._UVs);
		// Facing right, a foot turns as the mirror of its left-facing turn (0 to 30 over the loop, as the body rises 0 to 0.1).
		for (int i = 0; i < 10; i++)
		{
			Driver.Run(0.1f);
			Assert.Equal(0f, Mathf.DeltaAngle(-300f * coDancer._Body.localPosition.y, coDancer._LeftFoot.localEulerAngles.z), 1);
		}
		Program.Command("key F");
		Assert.Equal(coDancer._FaceRectFront, coBody._UVs);
	}

	[Fact]
	public void LowHiPasFilterOnItsOwnSweepsTheHighPassAndEasesBack()
	{
		LowHiPasFilter coSlider = null;
		Driver.Build(() =>
		{
			Camera coCamera = Build.OrthoCamera("Camera", "MainCamera", 0f);
			Build.Obj("Input", null).AddComponent<GameInput>();
			coSlider = Build.Obj("Slider", null).AddComponent<LowHiPasFilter>();
			coSlider._ButtonSlider = Build.Obj("ButtonSlider", coSlider.transform).transform;
			coSlider._MichelJackson = Scenes.Dancer(coSlider._ButtonSlider);
			coSlider._LowPasFilter = coCamera.gameObject.AddComponent<AudioLowPassFilter>();
			coSlider._HighPasFilter = coCamera.gameObject.AddComponent<AudioHighPassFilter>();
			coSlider._AnimLowPasFilter = Build.Rise();
			coSlider._AnimHighPasFilter = Build.Rise();
			coSlider._MinDeltaX = -2f;
			coSlider._MaxDeltaX = 2f;
		});
		IDT_MeshQuad coBody = coSlider._MichelJackson._Body.GetComponent<IDT_MeshQuad>();
		// Any touch drags it; 80 px is one unit at the camera's size.
		Driver.TouchDown(new Vector2(100f, 100f));
		Driver.Steps(2);
		Driver.TouchMove(new Vector2(180f, 100f));
		Driver.Steps(2);
		Assert.Equal(1f, coSlider._ButtonSlider.localPosition.x, 3);
		Assert.Equal(11005f, coSlider._HighPasFilter.cutoffFrequency, 0);
		Assert.Equal(22000f, coSlider._LowPasFilter.cutoffFrequency);
		Assert.Equal(coSlider._MichelJackson._FaceRectFront, coBody._UVs);

		Driver.TouchUp();
		Driver.Steps(2);
		Assert.InRange(coSlider._ButtonSlider.localPosition.x, 0.01f, 0.99f);
		Assert.Equal(coSlider._MichelJackson._FaceRectLeft, coBody._UVs);
		Driver.Run(1f);
		Assert.Equal(0f, coSlider._ButtonSlider.localPosition.x);
		Assert.Equal(10f, coSlider._HighPasFilter.cutoffFrequency);
		Assert.Equal(coSlider._MichelJackson._FaceRectFront, coBody._UVs);
	}
}
