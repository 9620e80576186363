// Stand-in for the Unity engine (UnityEngine): Component, Behaviour and MonoBehaviour with its
// coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

		public Component GetComponent(Type _Type) { return m_GameObject.GetComponent(_Type); }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool _IncludeInactive) { return m_GameObject.GetComponentsInChildren<T>(_IncludeInactive); }
		/// <summary>
		/// A tag that is not defined simply compares unequal in this stub, unlike Unity, which
		/// reports an error for a tag that is not defined.
		/// </summary>
		public bool CompareTag(string _Tag) { return m_GameObject.tag == _Tag; }

		public Animation animation { get { return m_GameObject.animation; } }
		public AudioSource audio { get { return m_GameObject.audio; } }
		public Renderer renderer { get { return m_GameObject.renderer; } }
		public Collider collider { get { return m_GameObject.collider; } }
		public Camera camera { get { return m_GameObject.camera; } }
		public ParticleEmitter particleEmitter { get { return m_GameObject.particleEmitter; } }
		public GUITexture guiTexture { get { return m_GameObject.guiTexture; } }

		public void SendMessage(string _Method) { m_GameObject.SendMessage(_Method); }
		public void SendMessage(string _Method, object _Value) { m_GameObject.SendMessage(_Method, _Value); }
		public void SendMessage(string _Method, object _Value, SendMessageOptions _Options) { m_GameObject.SendMessage(_Method, _Value, _Options); }
		public void SendMessage(string _Method, SendMessageOptions _Options) { m_GameObject.SendMessage(_Method, _Options); }
		public void BroadcastMessage(string _Method, SendMessageOptions _Options) { m_GameObject.BroadcastMessage(_Method, _Options); }
		public void BroadcastMessage(string _Method, object _Value, SendMessageOptions _Options) { m_GameObject.BroadcastMessage(_Method, _Value, _Options); }
	}

	public class Behaviour : Component
	{
		private bool m_bEnabled = true;
		[NonSerialized] internal bool m_bAwoken;
		[NonSerialized] internal bool m_bStarted;

		public bool enabled
		{
			get { return m_bEnabled; }
			set
			{
				if (m_bEnabled == value)
					return;
				m_bEnabled = value;
				if (m_bAwoken && m_GameObject.activeInHierarchy && !m_bDestroyed)
					Driver.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_fSeconds;
		public WaitForSeconds(float _Seconds) { m_fSeconds = _Seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal string m_sMethod;
		internal IEnumerator m_Routine;
		internal Stack<IEnumerator> m_vStack = new Stack<IEnumerator>();
		internal object m_Wait;
		internal float m_fWaitUntil;
		internal bool m_bDone;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal List<Coroutine> m_vCoroutines = new List<Coroutine>();
		[NonSerialized] internal List<KeyValuePair<string, float>> m_vInvokes = new List<KeyValuePair<string, float>>();
		[NonSerialized] internal Dictionary<string, float> m_vRepeats = new Dictionary<string, float>();

		public static void print(object _Message) { Debug.Log(_Message); }

		// COROUTINES.
		public Coroutine StartCoroutine(IEnumerator _Routine) { return StartRoutine(_Routine, null); }
		public Coroutine StartCoroutine(string _Method) { return StartCoroutine(_Method, null); }
		public Coroutine StartCoroutine(string _Method, object _Value)
		{
			IEnumerator coRoutine = Driver.Invoke(this, _Method, _Value, true) as IEnumerator;
			return coRoutine == null ? null : StartRoutine(coRoutine, _Method);
		}

		/// <summary>
		/// The routine is started and run to its first yield even when the object is inactive,
		/// unlike Unity, which refuses to start a coroutine on an inactive object and logs an
		/// error.
		/// </summary>
		internal Coroutine StartRoutine(IEnumerator _Routine, string _Method)
		{
			Coroutine coCoroutine = new Coroutine();
			coCoroutine.m_Owner = this;
			coCoroutine.m_sMethod = _Method;
			coCoroutine.m_Routine = _Routine;
			coCoroutine.m_vStack.Push(_Routine);
			m_vCoroutines.Add(coCoroutine);
			Driver.Resume(coCoroutine);
			return coCoroutine;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine coCoroutine in m_vCoroutines)
				coCoroutine.m_bDone = true;
		}

		// INVOKE.
		public void Invoke(string _Method, float _Delay) { m_vInvokes.Add(new KeyValuePair<string, float>(_Method, Time.time + _Delay)); }
		public void CancelInvoke() { m_vInvokes.Clear(); m_vRepeats.Clear(); }
		public void CancelInvoke(string _Method)
		{
			m_vInvokes.RemoveAll(p => p.Key == _Method);
			m_vRepeats.Remove(_Method);
		}
		public bool IsInvoking() { return m_vInvokes.Count > 0; }
		public bool IsInvoking(string _Method) { return m_vInvokes.Exists(p => p.Key == _Method); }
	}
}
