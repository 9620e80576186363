// The start's scene-building helpers: objects, colliders and blank placeholder assets (textures,
// silent clips, animation clips with events), as a loaded Unity scene would hold them.
using System;
using UnityEngine;

public static class Build
{
	/// <summary>
	/// Layer of each dialog's background box made by Dialog; the main menu's donation box uses it
	/// too, and the stage slots' layer has the same value 8.
	/// </summary>
	public const int DIALOG_LAYER = 8;

	public static GameObject Obj(string _Name, Transform _Parent, float _X, float _Y, float _Z)
	{
		GameObject coObject = new GameObject(_Name);
		// The parent is set before the local position because Unity's parent setter keeps the
		// world position; in the other order the object would stay at _X, _Y, _Z in world space
		// instead of relative to the parent. With a null parent the local position is the world
		// position.
		if (_Parent != null)
			coObject.transform.parent = _Parent;
		coObject.transform.localPosition = new Vector3(_X, _Y, _Z);
		return coObject;
	}
	public static GameObject Obj(string _Name, Transform _Parent) { return Obj(_Name, _Parent, 0f, 0f, 0f); }

	public static BoxCollider Box(GameObject _Object, float _Width, float _Height, int _Layer)
	{
		BoxCollider coBox = _Object.AddComponent<BoxCollider>();
		// The box is flat, 0.1 deep. The layer is set on the whole object, not only on the
		// collider, and buttons pass 0.
		coBox.size = new Vector3(_Width, _Height, 0.1f);
		_Object.layer = _Layer;
		return coBox;
	}

	// A quad's renderer with a blank material.
	public static MeshRenderer Quad(GameObject _Object)
	{
		_Object.AddComponent<MeshFilter>();
		MeshRenderer coRenderer = _Object.AddComponent<MeshRenderer>();
		// Each call makes a new material, so no two quads made here share one.
		coRenderer.sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
		return coRenderer;
	}

	public static Texture2D Blank(string _Name)
	{
		// Only a 4 by 4 texture; its name is what tells the blanks apart.
		Texture2D coTexture = new Texture2D(4, 4);
		coTexture.name = _Name;
		return coTexture;
	}

	public static AudioClip Silent(string _Name, float _Seconds)
	{
		// The sample count per channel is the seconds times 44100, truncated: 0.2 s gives 8820 and
		// STAGE_LOOP's 2 s gives 88200. The clip has two channels and is not streamed.
		return AudioClip.Create(_Name, (int)(_Seconds * 44100), 2, 44100, false, false);
	}

	public static AudioSource Sound(GameObject _Object, string _Clip, float _Seconds, bool _Loop)
	{
		AudioSource coSource = _Object.AddComponent<AudioSource>();
		coSource.clip = Silent(_Clip, _Seconds);
		coSource.loop = _Loop;
		// Nothing plays until a script asks for it; the main menu music turns this back on.
		coSource.playOnAwake = false;
		return coSource;
	}

	// An animation clip of the given length sending the named events at the given times.
	public static AnimationClip Clip(string _Name, float _Length, params object[] _TimedEvents)
	{
		AnimationClip coClip = new AnimationClip();
		coClip.name = _Name;
		coClip.length = _Length;
		// The parameters are read as (time, function name) pairs, and the i + 1 bound skips an odd
		// trailing element. Clip("Spin", 1f, 0.5f, "SwitchTexture") gives one event at 0.5 s. The
		// time converts from an int or a float, and a name that is not a string throws
		// InvalidCastException.
		for (int i = 0; i + 1 < _TimedEvents.Length; i += 2)
		{
			AnimationEvent coEvent = new AnimationEvent();
			coEvent.time = Convert.ToSingle(_TimedEvents[i]);
			coEvent.functionName = (string)_TimedEvents[i + 1];
			coClip.AddEvent(coEvent);
		}
		return coClip;
	}

	public static Animation Anim(GameObject _Object, bool _PlayAutomatically, params AnimationClip[] _Clips)
	{
		Animation coAnimation = _Object.AddComponent<Animation>();
		coAnimation.playAutomatically = _PlayAutomatically;
		coAnimation.animations = _Clips;
		// The first clip becomes the default, so a monster given Stop and Jump defaults to Stop;
		// with no clips the default is left unset.
		if (_Clips.Length > 0)
			coAnimation.clip = _Clips[0];
		return coAnimation;
	}

	public static AnimationCurve Rise() { return AnimationCurve.Linear(0f, 0f, 1f, 1f); }

	public static Camera OrthoCamera(string _Name, string _Tag, float _Depth)
	{
		// The camera stands 10 units back on z. Orthographic size 5 shows 10 world units
		// vertically, and the depth orders the cameras, with higher ones drawn later.
		GameObject coObject = Obj(_Name, null, 0f, 0f, -10f);
		coObject.tag = _Tag;
		Camera coCamera = coObject.AddComponent<Camera>();
		coCamera.orthographic = true;
		coCamera.orthographicSize = 5f;
		coCamera.nearClipPlane = 0.3f;
		coCamera.farClipPlane = 100f;
		coCamera.depth = _Depth;
		return coCamera;
	}

	// A dialog root: its background collider on the dialog layer, a quad, and its buttons.
	public static T Dialog<T>(string _Name, float _Z, float _Width, float _Height, params string[] _Buttons) where T : TDialog
	{
		GameObject coObject = Obj(_Name, null, 0f, 0f, _Z);
		Box(coObject, _Width, _Height, DIALOG_LAYER);
		Quad(coObject);
		Sound(coObject, _Name + "Sfx", 0.2f, false);
		T coDialog = coObject.AddComponent<T>();
		coDialog._Buttons = new Collider[_Buttons.Length];
		for (int i = 0; i < _Buttons.Length; i++)
		{
			// The buttons share the width evenly, one unit above the bottom edge and 0.1 in front.
			// With width 16 and eight buttons, x is -8 + (i + 0.5) * 2, so -7, -5 up to 7, and y
			// is -4 for height 10.
			GameObject coButton = Obj(_Buttons[i], coObject.transform, -_Width / 2f + (i + 0.5f) * _Width / _Buttons.Length, -_Height / 2f + 1f, -0.1f);
			coDialog._Buttons[i] = Box(coButton, 1f, 1f, 0);
			Quad(coButton);
		}
		return coDialog;
	}

	// The confirm dialog, modal, with its three texts, scaling in and out.
	public static DialogConfirm Confirm(float _Z, float _Width, float _Height)
	{
		DialogConfirm coConfirm = Dialog<DialogConfirm>("DialogConfirm", _Z, _Width, _Height, "YES", "NO");
		coConfirm._IsModal = true;
		coConfirm._TextDeleteSong = Obj("TextDeleteSong", coConfirm.transform);
		coConfirm._TextQuitStage = Obj("TextQuitStage", coConfirm.transform);
		coConfirm._TextQuitGame = Obj("TextQuitGame", coConfirm.transform);
		// Hide on awake is set, so the confirm dialog starts hidden.
		coConfirm._DialogInOut = Scale(coConfirm.gameObject, true);
		return coConfirm;
	}

	public static DialogFadeInOut Fade(GameObject _Object, bool _HideOnAwake)
	{
		DialogFadeInOut coFade = _Object.AddComponent<DialogFadeInOut>();
		coFade._HideOnAwake = _HideOnAwake;
		coFade._Animation = Rise();
		// The renderer list is taken now, inactive children included, so only renderers built
		// before this call fade with the object.
		coFade._Renderers = _Object.GetComponentsInChildren<Renderer>(true);
		return coFade;
	}

	public static DialogScaleInOut Scale(GameObject _Object, bool _HideOnAwake)
	{
		DialogScaleInOut coScale = _Object.AddComponent<DialogScaleInOut>();
		coScale._HideOnAwake = _HideOnAwake;
		return coScale;
	}

	/// <summary>
	/// The name may be a path such as "BtnDonate/Highlight". Find returns null when nothing
	/// matches, so the callers that chain .localPosition would throw.
	/// </summary>
	public static Transform Child(TDialog _Dialog, string _Name) { return _Dialog.transform.Find(_Name); }
}
