// The stage's parts unlocked by play time: the crystals with their chimes and glows, and the moonwalk
// slider with its filters, dancer and floor tiles.
using UnityEngine;

public static partial class Scenes
{
	// Four crystals along the front, each with a chime for each half of the master loop
	// (clips "_crystals/Chime<crystal><a|b>").
	public static void UnlockCrystals()
	{
		GameObject coRoot = Build.Obj("CrystalsManager", null, 0f, -2f, -4.6f);
		CrystalsManager coCrystals = coRoot.AddComponent<CrystalsManager>();
		coCrystals._MaxNumPlaying = 3;
		coCrystals._AnimVolume = AnimationCurve.Linear(0f, 0.5f, 1f, 1f);
		coCrystals._AllCrystalsCollider = Build.Box(coRoot, 8f, 0.8f, 0);
		Build.Anim(coRoot, false, Build.Clip("ShowCrystals", 2.5f, 0.5f, "EvEndShowingCrystal1", 1f, "EvEndShowingCrystal2", 1.5f, "EvEndShowingCrystal3", 2f, "EvEndShowingCrystal4", 2.5f, "EvEndShowingCrystals"));
		coCrystals._Crystals = new CrystalsManager.CrystalData[4];
		int nHalf = (int)(STAGE_LOOP * 44100) / 2;
		for (int i = 0; i < coCrystals._Crystals.Length; i++)
		{
			CrystalsManager.CrystalData coData = new CrystalsManager.CrystalData();
			coData._Root = Build.Obj("Crystal" + (i + 1), coRoot.transform, -3f + 2f * i, 0f, 0f);
			coData._Collider = Build.Box(coData._Root, 0.8f, 0.8f, 0);
			Build.Quad(coData._Root);
			coData._AnimPressed = Build.Anim(coData._Root, false, Build.Clip("Hit", 0.3f));
			GameObject coGlow = Build.Obj("Glow", coData._Root.transform, 0f, 0f, -0.05f);
			IDT_MeshQuad coQuad = MeshQuad(coGlow, 1f, 1f);
			coData._CrystalGlow = coGlow.AddComponent<CrystalGlow>();
			coData._CrystalGlow._MeshQuad = coQuad;
			coData._CrystalGlow._AnimFadeOut = AnimationCurve.Linear(0f, 1f, 1f, 0f);
			coData._CrystalGlow._TimeFadeOut = 0.5f;
			coData._CrystalSfxData = new CrystalsManager.CrystalSfxData[2];
			for (int j = 0; j < 2; j++)
			{
				GameObject coChime = Build.Obj("Chime" + (i + 1) + "ab"[j], null);
				coChime.AddComponent<AudioSource>().playOnAwake = false;
				Driver.RegisterResource("_crystals/" + coChime.name, Build.Silent(coChime.name, 1f));
				coData._CrystalSfxData[j] = new CrystalsManager.CrystalSfxData();
				coData._CrystalSfxData[j]._SampleStart = j * nHalf;
				coData._CrystalSfxData[j]._SampleEnd = (j + 1) * nHalf - 1;
				coData._CrystalSfxData[j]._CrystalSound = Driver.MakePrefab(coChime);
			}
			coCrystals._Crystals[i] = coData;
		}
	}

	// The moonwalk at the back right (22 units from the camera, the depth the slider's drag reads):
	// the dancer stands on the slider button over a row of floor tiles; the filters sit on the listener.
	public static void UnlockMoonwalk(Camera _Camera)
	{
		GameObject coRoot = Build.Obj("DialogAudioFilters", null, 14f, 6f, 12f);
		Build.Anim(coRoot, false, Build.Clip("ShowMoonwalk", 1f, 1f, "EvEndShowingDialog"));
		DialogAudioFilters coFilters = coRoot.AddComponent<DialogAudioFilters>();
		coFilters._ButtonSlider = Build.Obj("ButtonSlider", coRoot.transform).transform;
		coFilters._MichelJackson = Dancer(coFilters._ButtonSlider);
		coFilters._MichaelCollider = coFilters._MichelJackson.GetComponent<Collider>();
		coFilters._LowPasFilter = _Camera.gameObject.AddComponent<AudioLowPassFilter>();
		coFilters._HighPasFilter = _Camera.gameObject.AddComponent<AudioHighPassFilter>();
		coFilters._AnimLowPasFilter = Build.Rise();
		coFilters._AnimHighPasFilter = Build.Rise();
		coFilters._MinDeltaX = -4f;
		coFilters._MaxDeltaX = 4f;
		// A while after the crystals.
		coFilters._TimeToShow = 120f;
		coFilters._MoonwalkTileLights = new MoonwalkTileLight[5];
		for (int i = 0; i < coFilters._MoonwalkTileLights.Length; i++)
		{
			GameObject coTile = Build.Obj("Tile" + (i + 1), coRoot.transform, -4f + 2f * i, -1.6f, 0f);
			Build.Box(coTile, 1.6f, 0.4f, 0).isTrigger = true;
			MeshRenderer coLight = Build.Quad(coTile);
			coLight.enabled = false;
			coLight.sharedMaterial.SetColor("_Color", new Color(1f, 1f, 1f, 0f));
			coFilters._MoonwalkTileLights[i] = coTile.AddComponent<MoonwalkTileLight>();
			coFilters._MoonwalkTileLights[i]._FadeInSpeed = 4f;
			coFilters._MoonwalkTileLights[i]._FadeOutSpeed = 2f;
		}
	}

	// The dancer ("Michael", 2 x 3 with its collider): a body and two feet, each a quad whose picture
	// (uv rect) tells where he faces.
	public static MichaelJacksonScript Dancer(Transform _Parent)
	{
		GameObject coDancer = Build.Obj("Michael", _Parent);
		Build.Box(coDancer, 2f, 3f, 0);
		MichaelJacksonScript coDancerScript = coDancer.AddComponent<MichaelJacksonScript>();
		coDancerScript._Body = MeshQuad(Build.Obj("Body", coDancer.transform), 2f, 2.4f).transform;
		coDancerScript._LeftFoot = MeshQuad(Build.Obj("LeftFoot", coDancer.transform, 0f, -1.5f, 0f), 0.6f, 0.3f).transform;
		coDancerScript._RightFoot = MeshQuad(Build.Obj("RightFoot", coDancer.transform, 0f, -1.5f, 0f), 0.6f, 0.3f).transform;
		coDancerScript._BodyBounceY = AnimationCurve.Linear(0f, 0f, 1f, 0.1f);
		coDancerScript._LeftPositionX = AnimationCurve.Linear(0f, -0.4f, 1f, 0.4f);
		coDancerScript._RightPositionX = AnimationCurve.Linear(0f, 0.4f, 1f, -0.4f);
		coDancerScript._LeftRotationZ = AnimationCurve.Linear(0f, 0f, 1f, 30f);
		coDancerScript._RightRotationZ = AnimationCurve.Linear(0f, 30f, 1f, 0f);
		coDancerScript._FootRectLeft = new Rect(0f, 0f, 0.5f, 0.25f);
		coDancerScript._FootRectRight = new Rect(0.5f, 0f, 0.5f, 0.25f);
		coDancerScript._FaceRectLeft = new Rect(0f, 0.5f, 0.25f, 0.5f);
		coDancerScript._FaceRectFront = new Rect(0.25f, 0.5f, 0.25f, 0.5f);
		coDancerScript._FaceRectRight = new Rect(0.5f, 0.5f, 0.25f, 0.5f);
		coDancerScript._FrontFeetOffset = 0.3f;
		return coDancerScript;
	}

	// A quad facing the camera, with vertex colours.
	private static IDT_MeshQuad MeshQuad(GameObject _Object, float _Width, float _Height)
	{
		IDT_MeshQuad coQuad = _Object.AddComponent<IDT_MeshQuad>();
		coQuad._QuadSize = new Vector2(_Width, _Height);
		coQuad._Axis = IDT_Enums.EWorldAxes.Z_MINUS;
		coQuad._AssignVertexColors = true;
		return coQuad;
	}
}
