// Stand-in for the Unity engine (UnityEngine): legacy animation (clips with events, states with a
// play head that follows game time) and a minimal Animator. Nothing is animated on screen.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8,
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4,
	}

	public sealed class AnimationEvent
	{
		public float time { get; set; }
		public string functionName { get; set; }
		public string stringParameter { get; set; }
		public float floatParameter { get; set; }
		public int intParameter { get; set; }
		public Object objectReferenceParameter { get; set; }

		public AnimationEvent() { functionName = ""; stringParameter = ""; }

		// The value sent with the message: the first parameter that was set, or null.
		internal object Parameter
		{
			get
			{
				if (!string.IsNullOrEmpty(stringParameter))
					return stringParameter;
				if (floatParameter != 0f)
					return floatParameter;
				if (intParameter != 0)
					return intParameter;
				if (!ReferenceEquals(objectReferenceParameter, null))
					return objectReferenceParameter;
				return null;
			}
		}
	}

	public sealed class AnimationClip : Object
	{
		private float m_fLength;
		private WrapMode m_eWrapMode = WrapMode.Default;
		private List<AnimationEvent> m_vEvents = new List<AnimationEvent>();

		public AnimationClip() { }

		public float length { get { return m_fLength; } set { m_fLength = Mathf.Max(0f, value); } }
		public WrapMode wrapMode { get { return m_eWrapMode; } set { m_eWrapMode = value; } }

		public AnimationEvent[] events
		{
			get { return m_vEvents.ToArray(); }
			set { m_vEvents = new List<AnimationEvent>(value ?? new AnimationEvent[0]); SortEvents(); }
		}

		public void AddEvent(AnimationEvent _Event)
		{
			m_vEvents.Add(_Event);
			SortEvents();
		}

		private void SortEvents() { m_vEvents.Sort((a, b) => a.time.CompareTo(b.time)); }

		internal List<AnimationEvent> EventList { get { return m_vEvents; } }
	}

	public sealed class AnimationState
	{
		[NonSerialized] internal int m_nPlaySerial;
		[NonSerialized] internal bool m_bFresh;
		private float m_fTime;

		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public float speed { get; set; }
		public WrapMode wrapMode { get; set; }
		public bool enabled { get; set; }
		public float weight { get; set; }
		public int layer { get; set; }

		internal AnimationState(AnimationClip _Clip, string _Name)
		{
			clip = _Clip;
			name = _Name;
			speed = 1f;
			weight = 1f;
			wrapMode = _Clip.wrapMode;
		}

		public float length { get { return clip.length; } }
		public float time { get { return m_fTime; } set { m_fTime = value; m_bFresh = true; } }
		public float normalizedTime
		{
			get { return length > 0f ? m_fTime / length : 0f; }
			set { time = value * length; }
		}

		internal void SetTime(float _Time) { m_fTime = _Time; }
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		private AnimationClip m_DefaultClip;
		private bool m_bPlayAutomatically = true;
		private WrapMode m_eWrapMode = WrapMode.Default;
		private AnimationClip[] m_vClips = new AnimationClip[0];
		private string[] m_vClipNames = new string[0];

		[NonSerialized] private List<AnimationState> m_vStates;

		public AnimationClip clip { get { return m_DefaultClip; } set { m_DefaultClip = value; } }
		public bool playAutomatically { get { return m_bPlayAutomatically; } set { m_bPlayAutomatically = value; } }
		public WrapMode wrapMode { get { return m_eWrapMode; } set { m_eWrapMode = value; } }

		// The clips listed in the inspector, each under its own name.
		public AnimationClip[] animations
		{
			get { return (AnimationClip[])m_vClips.Clone(); }
			set
			{
				m_vClips = new AnimationClip[0];
				m_vClipNames = new string[0];
				m_vStates = null;
				if (value != null)
					foreach (AnimationClip coClip in value)
						if (coClip != null)
							AddClip(coClip, coClip.name);
			}
		}

		// States are built from the clip list on first use, so a cloned Animation gets its own.
		private List<AnimationState> States
		{
			get
			{
				if (m_vStates == null)
				{
					m_vStates = new List<AnimationState>();
					for (int i = 0; i < m_vClips.Length; ++i)
						m_vStates.Add(new AnimationState(m_vClips[i], m_vClipNames[i]));
				}
				if (m_DefaultClip != null && FindState(m_vStates, m_DefaultClip.name) == null)
					AddClip(m_DefaultClip, m_DefaultClip.name);
				return m_vStates;
			}
		}

		private static AnimationState FindState(List<AnimationState> _States, string _Name)
		{
			foreach (AnimationState coState in _States)
				if (coState.name == _Name)
					return coState;
			return null;
		}

		public void AddClip(AnimationClip _Clip, string _Name)
		{
			if (_Clip == null)
				return;
			RemoveClip(_Name);
			int nCount = m_vClips.Length;
			AnimationClip[] vClips = new AnimationClip[nCount + 1];
			string[] vNames = new string[nCount + 1];
			Array.Copy(m_vClips, vClips, nCount);
			Array.Copy(m_vClipNames, vNames, nCount);
			vClips[nCount] = _Clip;
			vNames[nCount] = _Name;
			m_vClips = vClips;
			m_vClipNames = vNames;
			if (m_vStates != null)
				m_vStates.Add(new AnimationState(_Clip, _Name));
		}

		public void RemoveClip(string _Name)
		{
			int nIndex = Array.IndexOf(m_vClipNames, _Name);
			if (nIndex < 0)
				return;
			List<AnimationClip> vClips = new List<AnimationClip>(m_vClips);
			List<string> vNames = new List<string>(m_vClipNames);
			vClips.RemoveAt(nIndex);
			vNames.RemoveAt(nIndex);
			m_vClips = vClips.ToArray();
			m_vClipNames = vNames.ToArray();
			if (m_vStates != null)
				m_vStates.RemoveAll(s => s.name == _Name);
		}

		public AnimationState this[string _Name] { get { return FindState(States, _Name); } }

		public IEnumerator GetEnumerator() { return new List<AnimationState>(States).GetEnumerator(); }

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState coState in States)
					if (coState.enabled)
						return true;
				return false;
			}
		}

		public bool IsPlaying(string _Name)
		{
			AnimationState coState = this[_Name];
			return coState != null && coState.enabled;
		}

		// PLAY.
		public bool Play() { return Play(PlayMode.StopSameLayer); }
		public bool Play(PlayMode _Mode) { return m_DefaultClip != null && Play(m_DefaultClip.name, _Mode); }
		public bool Play(string _Name) { return Play(_Name, PlayMode.StopSameLayer); }

		// Starts a state and stops the others; a state already playing keeps its time.
		public bool Play(string _Name, PlayMode _Mode)
		{
			AnimationState coState = this[_Name];
			if (coState == null)
			{
				Debug.LogWarning("The animation state " + _Name + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState coOther in States)
				if (coOther != coState && coOther.enabled && (_Mode == PlayMode.StopAll || coOther.layer == coState.layer))
					StopState(coOther);
			if (!coState.enabled)
				coState.m_bFresh = true;
			coState.enabled = true;
			coState.m_nPlaySerial++;
			return true;
		}

		public void CrossFade(string _Name) { Play(_Name); }
		public void CrossFade(string _Name, float _FadeLength) { Play(_Name); }
		public void CrossFade(string _Name, float _FadeLength, PlayMode _Mode) { Play(_Name, _Mode); }

		// STOP AND REWIND.
		public void Stop()
		{
			foreach (AnimationState coState in States)
				StopState(coState);
		}

		public void Stop(string _Name)
		{
			AnimationState coState = this[_Name];
			if (coState != null)
				StopState(coState);
		}

		private static void StopState(AnimationState _State)
		{
			_State.enabled = false;
			_State.time = 0f;
		}

		public void Rewind()
		{
			foreach (AnimationState coState in States)
				coState.time = 0f;
		}

		public void Rewind(string _Name)
		{
			AnimationState coState = this[_Name];
			if (coState != null)
				coState.time = 0f;
		}

		// Poses are not drawn, so sampling has nothing to do.
		public void Sample() { }

		// Plays the default clip when the component wakes, if it asks to.
		internal void OnAwake()
		{
			if (m_bPlayAutomatically && m_DefaultClip != null)
				Play();
		}

		// Advances every playing state by one frame, sends the events passed and ends, wraps or
		// holds each state at its clip's end.
		internal void Advance(float _DeltaTime)
		{
			if (!enabled)
				return;
			foreach (AnimationState coState in States.ToArray())
				if (coState.enabled)
					AdvanceState(coState, _DeltaTime);
		}

		private void AdvanceState(AnimationState _State, float _DeltaTime)
		{
			WrapMode eMode = _State.wrapMode != WrapMode.Default ? _State.wrapMode : m_eWrapMode;
			float fLength = _State.length;
			float fFrom = _State.time;
			float fTo = fFrom + _DeltaTime * _State.speed;
			bool bInclusive = _State.m_bFresh;
			bool bEnd = false;
			_State.m_bFresh = false;
			int nSerial = _State.m_nPlaySerial;
			List<AnimationEvent> vFired = new List<AnimationEvent>();

			if ((eMode == WrapMode.Loop || eMode == WrapMode.PingPong) && fLength > 0f)
			{
				// Each pass over the end fires the rest of the loop, then starts again at 0.
				while (fTo >= fLength && _State.speed > 0f)
				{
					Collect(_State.clip, fFrom, fLength, bInclusive, vFired);
					fFrom = 0f;
					fTo -= fLength;
					bInclusive = true;
				}
				if (fTo < 0f)
					fTo = Mathf.Repeat(fTo, fLength);
				else
					Collect(_State.clip, fFrom, fTo, bInclusive, vFired);
				_State.SetTime(fTo);
			}
			else
			{
				if (fTo >= fLength)
				{
					fTo = fLength;
					bEnd = eMode != WrapMode.ClampForever;
				}
				else if (fTo < 0f)
				{
					fTo = 0f;
					bEnd = eMode != WrapMode.ClampForever;
				}
				// A clip held at its end fires its last events once.
				if (fTo > fFrom || (bInclusive && fTo == fFrom))
					Collect(_State.clip, fFrom, fTo, bInclusive, vFired);
				_State.SetTime(fTo);
			}

			foreach (AnimationEvent coEvent in vFired)
			{
				if (m_bDestroyed || gameObject == null)
					return;
				gameObject.SendMessage(coEvent.functionName, coEvent.Parameter, SendMessageOptions.DontRequireReceiver);
			}

			// Ends the clip after its last events, unless a handler played it again.
			if (bEnd && _State.m_nPlaySerial == nSerial && _State.enabled)
				StopState(_State);
		}

		// Adds the events with a time in (_From, _To], or [_From, _To] when _Inclusive.
		private static void Collect(AnimationClip _Clip, float _From, float _To, bool _Inclusive, List<AnimationEvent> _Fired)
		{
			foreach (AnimationEvent coEvent in _Clip.EventList)
				if ((coEvent.time > _From || (_Inclusive && coEvent.time == _From)) && coEvent.time <= _To)
					_Fired.Add(coEvent);
		}
	}

	// Mecanim is not used for motion here; the state asked for is kept by name.
	public class Animator : Behaviour
	{
		[NonSerialized] private string m_sState;

		public string currentStateName { get { return m_sState; } }

		public void Play(string _StateName)
		{
			m_sState = _StateName;
			Debug.Log("Animator.Play " + _StateName + " on " + name);
		}
	}
}
