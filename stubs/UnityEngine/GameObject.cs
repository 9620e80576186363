// Stand-in for the Unity engine (UnityEngine): GameObject, its components, activation and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> m_vComponents = new List<Component>();
		[NonSerialized] internal bool m_bDontDestroyOnLoad;
		[NonSerialized] internal bool m_bPrefab;
		private bool m_bActiveSelf = true;
		private Transform m_Transform;

		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string _Name, params Type[] _Components)
		{
			name = _Name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_vComponents.Add(m_Transform);
			Driver.Register(this);
			foreach (Type tComponent in _Components)
				AddComponent(tComponent);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_Transform; } }

		// ACTIVE.
		public bool activeSelf { get { return m_bActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (m_bDestroyed || m_bPrefab)
					return false;
				for (Transform coParent = m_Transform; coParent != null; coParent = coParent.m_Parent)
					if (!coParent.gameObject.m_bActiveSelf)
						return false;
				return true;
			}
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool _Active)
		{
			if (m_bActiveSelf == _Active)
				return;
			bool bWasActive = activeInHierarchy;
			List<Behaviour> vBefore = bWasActive ? Driver.EnabledBehaviours(this) : null;
			m_bActiveSelf = _Active;
			if (!bWasActive && activeInHierarchy)
				Driver.Activate(this);
			else if (bWasActive && !activeInHierarchy)
				Driver.Deactivate(vBefore);
		}

		// COMPONENTS.
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type _Type)
		{
			foreach (RequireComponent coRequire in _Type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type tRequired in new Type[] { coRequire.m_Type0, coRequire.m_Type1, coRequire.m_Type2 })
					if (tRequired != null && GetComponent(tRequired) == null)
						AddComponent(tRequired);
			Component coComponent = (Component)Activator.CreateInstance(_Type, true);
			coComponent.m_GameObject = this;
			m_vComponents.Add(coComponent);
			Driver.Added(coComponent);
			return coComponent;
		}

		public Component GetComponent(Type _Type)
		{
			foreach (Component coComponent in m_vComponents)
				if (_Type.IsInstanceOfType(coComponent) && !coComponent.m_bDestroyed)
					return coComponent;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string _Type)
		{
			foreach (Component coComponent in m_vComponents)
				if (coComponent.GetType().Name == _Type && !coComponent.m_bDestroyed)
					return coComponent;
			return null;
		}
		public T[] GetComponents<T>() { return GetComponentsIn<T>(false, true); }
		public T GetComponentInChildren<T>()
		{
			T[] vFound = GetComponentsIn<T>(true, false);
			return vFound.Length > 0 ? vFound[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsIn<T>(true, false); }
		public T[] GetComponentsInChildren<T>(bool _IncludeInactive) { return GetComponentsIn<T>(true, _IncludeInactive); }

		private T[] GetComponentsIn<T>(bool _Children, bool _IncludeInactive)
		{
			List<T> vFound = new List<T>();
			Collect(this, vFound, _Children, _IncludeInactive);
			return vFound.ToArray();
		}
		private static void Collect<T>(GameObject _Object, List<T> _Found, bool _Children, bool _IncludeInactive)
		{
			if (!_IncludeInactive && !_Object.activeInHierarchy && !_Object.m_bPrefab)
				return;
			foreach (Component coComponent in _Object.m_vComponents)
				if (coComponent is T && !coComponent.m_bDestroyed)
					_Found.Add((T)(object)coComponent);
			if (_Children)
				foreach (Transform coChild in _Object.transform.m_vChildren)
					Collect(coChild.gameObject, _Found, true, _IncludeInactive);
		}

		// SHORTCUTS.
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

		public bool CompareTag(string _Tag) { return tag == _Tag; }

		// MESSAGES.
		public void SendMessage(string _Method) { SendMessage(_Method, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string _Method, object _Value) { SendMessage(_Method, _Value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string _Method, SendMessageOptions _Options) { SendMessage(_Method, null, _Options); }
		public void SendMessage(string _Method, object _Value, SendMessageOptions _Options)
		{
			if (!Driver.Send(this, _Method, _Value) && _Options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + _Method + " has no receiver!");
		}

		public void BroadcastMessage(string _Method) { BroadcastMessage(_Method, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string _Method, object _Value) { BroadcastMessage(_Method, _Value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string _Method, SendMessageOptions _Options) { BroadcastMessage(_Method, null, _Options); }
		public void BroadcastMessage(string _Method, object _Value, SendMessageOptions _Options)
		{
			bool bReceived = false;
			foreach (GameObject coObject in Driver.Subtree(this))
				if (coObject.activeInHierarchy)
					bReceived |= Driver.Send(coObject, _Method, _Value);
			if (!bReceived && _Options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + _Method + " has no receiver!");
		}

		// FIND.
		public static GameObject Find(string _Name)
		{
			string[] vPath = _Name.TrimStart('/').Split('/');
			foreach (GameObject coObject in Driver.SceneObjects())
			{
				if (coObject.name != vPath[0] || !coObject.activeInHierarchy)
					continue;
				if (vPath.Length == 1)
					return coObject;
				Transform coFound = coObject.transform.Find(_Name.TrimStart('/').Substring(vPath[0].Length + 1));
				if (coFound != null && coFound.gameObject.activeInHierarchy)
					return coFound.gameObject;
			}
			return null;
		}
		public static GameObject FindWithTag(string _Tag)
		{
			GameObject[] vFound = FindGameObjectsWithTag(_Tag);
			return vFound.Length > 0 ? vFound[0] : null;
		}
		public static GameObject FindGameObjectWithTag(string _Tag) { return FindWithTag(_Tag); }
		public static GameObject[] FindGameObjectsWithTag(string _Tag)
		{
			List<GameObject> vFound = new List<GameObject>();
			foreach (GameObject coObject in Driver.SceneObjects())
				if (coObject.tag == _Tag && coObject.activeInHierarchy)
					vFound.Add(coObject);
			return vFound.ToArray();
		}
	}
}
