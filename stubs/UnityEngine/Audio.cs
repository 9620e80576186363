// Stand-in for the Unity engine (UnityEngine): audio clips, sources with a play head that follows
// game time, the listener, the output settings and the filters. No sound is mixed or played.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		private int m_nSamples;
		private int m_nChannels = 1;
		private int m_nFrequency = 44100;

		public float length { get { return m_nFrequency > 0 ? (float)m_nSamples / m_nFrequency : 0f; } }
		public int samples { get { return m_nSamples; } }
		public int channels { get { return m_nChannels; } }
		public int frequency { get { return m_nFrequency; } }

		// Makes a silent clip of the given size.
		public static AudioClip Create(string _Name, int _LengthSamples, int _Channels, int _Frequency, bool _3D, bool _Stream)
		{
			AudioClip coClip = new AudioClip();
			coClip.name = _Name;
			coClip.m_nSamples = Math.Max(0, _LengthSamples);
			coClip.m_nChannels = Math.Max(1, _Channels);
			coClip.m_nFrequency = Math.Max(1, _Frequency);
			return coClip;
		}

	}

	public class AudioSource : Behaviour
	{
		private AudioClip m_Clip;
		private float m_fVolume = 1f;
		private float m_fPitch = 1f;
		private bool m_bLoop;
		private bool m_bPlayOnAwake = true;
		private int m_nPriority = 128;

		[NonSerialized] private bool m_bPlaying;
		[NonSerialized] private bool m_bPaused;
		[NonSerialized] private double m_dPosition;
		[NonSerialized] private double m_dDelay;

		private static Dictionary<Type, MethodInfo> ms_vFilterMethods = new Dictionary<Type, MethodInfo>();

		public AudioClip clip
		{
			get { return m_Clip; }
			set
			{
				if (ReferenceEquals(m_Clip, value))
					return;
				// A new clip stops the old one.
				Stop();
				m_Clip = value;
			}
		}
		public float volume { get { return m_fVolume; } set { m_fVolume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_fPitch; } set { m_fPitch = Mathf.Clamp(value, -3f, 3f); } }
		public bool loop { get { return m_bLoop; } set { m_bLoop = value; } }
		public bool playOnAwake { get { return m_bPlayOnAwake; } set { m_bPlayOnAwake = value; } }
		public int priority { get { return m_nPriority; } set { m_nPriority = Mathf.Clamp(value, 0, 256); } }
		public bool isPlaying { get { return m_bPlaying && !m_bPaused; } }

		// The play head, in seconds and in samples of the clip; setting it moves the play head.
		public float time
		{
			get { return m_Clip == null ? 0f : (float)(m_dPosition / m_Clip.frequency); }
			set { if (m_Clip != null) Seek(value * (double)m_Clip.frequency); }
		}
		public int timeSamples
		{
			get { return (int)m_dPosition; }
			set { if (m_Clip != null) Seek(value); }
		}

		private void Seek(double _Sample)
		{
			m_dPosition = _Sample < 0 ? 0 : (_Sample >= m_Clip.samples ? Math.Max(0, m_Clip.samples - 1) : _Sample);
		}

		// Starts the clip; a paused source resumes, a playing one restarts, a stopped one starts at
		// the play head.
		public void Play() { Play(0UL); }
		public void Play(ulong _DelaySamples)
		{
			if (m_Clip == null)
			{
				Debug.LogWarning("AudioSource.Play: no clip on " + name);
				return;
			}
			if (m_bPlaying && !m_bPaused)
				m_dPosition = 0;
			m_bPlaying = true;
			m_bPaused = false;
			// The delay counts samples at 44100 Hz.
			m_dDelay = _DelaySamples / 44100.0;
		}

		public void Pause() { if (m_bPlaying) m_bPaused = true; }

		public void Stop()
		{
			m_bPlaying = false;
			m_bPaused = false;
			m_dPosition = 0;
			m_dDelay = 0;
		}

		// Starts the clip when the component wakes, if it asks to.
		internal void OnAwake()
		{
			if (m_bPlayOnAwake && m_Clip != null)
				Play();
		}

		// Advances the play head by one frame, wrapping or stopping at the clip's end, and hands the
		// frame's (silent) samples to the filters of the object.
		internal void Advance(float _DeltaTime)
		{
			if (!enabled || !m_bPlaying || m_bPaused || m_Clip == null || _DeltaTime <= 0f)
				return;
			double dTime = _DeltaTime;
			if (m_dDelay > 0)
			{
				double dWait = Math.Min(m_dDelay, dTime);
				m_dDelay -= dWait;
				dTime -= dWait;
			}
			int nSamples = m_Clip.samples;
			m_dPosition += dTime * m_fPitch * m_Clip.frequency;
			if (m_dPosition >= nSamples || m_dPosition < 0)
			{
				if (m_bLoop && nSamples > 0)
				{
					m_dPosition %= nSamples;
					if (m_dPosition < 0)
						m_dPosition += nSamples;
				}
				else
				{
					m_bPlaying = false;
					m_dPosition = 0;
				}
			}
			SendFilterRead(_DeltaTime);
		}

		private void SendFilterRead(float _DeltaTime)
		{
			int nFrames = (int)Math.Round(_DeltaTime * AudioSettings.outputSampleRate);
			if (nFrames <= 0 || gameObject == null)
				return;
			const int nChannels = 2;
			float[] vData = null;
			foreach (MonoBehaviour coBehaviour in gameObject.GetComponents<MonoBehaviour>())
			{
				if (coBehaviour == null || !coBehaviour.enabled)
					continue;
				MethodInfo coMethod = FindFilterMethod(coBehaviour.GetType());
				if (coMethod == null)
					continue;
				if (vData == null)
					vData = new float[nFrames * nChannels];
				try
				{
					coMethod.Invoke(coBehaviour, new object[] { vData, nChannels });
				}
				catch (TargetInvocationException e)
				{
					Debug.LogError(e.InnerException != null ? e.InnerException.ToString() : e.ToString());
				}
			}
		}

		// Finds OnAudioFilterRead(float[], int) in the type or its bases.
		private static MethodInfo FindFilterMethod(Type _Type)
		{
			MethodInfo coMethod;
			lock (ms_vFilterMethods)
			{
				if (ms_vFilterMethods.TryGetValue(_Type, out coMethod))
					return coMethod;
				for (Type t = _Type; t != null && t != typeof(MonoBehaviour) && coMethod == null; t = t.BaseType)
					coMethod = t.GetMethod("OnAudioFilterRead", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
						null, new Type[] { typeof(float[]), typeof(int) }, null);
				ms_vFilterMethods[_Type] = coMethod;
			}
			return coMethod;
		}
	}

	public sealed class AudioListener : Behaviour
	{
		private static float ms_fVolume = 1f;

		public static float volume { get { return ms_fVolume; } set { ms_fVolume = Mathf.Clamp01(value); } }
		public static bool pause { get; set; }
	}

	public sealed class AudioSettings
	{
		public static int outputSampleRate { get; set; } = 44100;
	}

	public sealed class AudioLowPassFilter : Behaviour
	{
		public float cutoffFrequency = 5000f;
	}

	public sealed class AudioHighPassFilter : Behaviour
	{
		public float cutoffFrequency = 5000f;
	}
}
