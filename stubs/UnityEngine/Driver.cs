// Stand-in for the Unity engine: the driver that does the host's part (not a Unity API). The start and
// the tests register scene builders, load scenes, step frames at a fixed time step and set input here;
// it keeps the scene's objects and runs their lifecycle, coroutines, Invoke, messages and destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Driver
	{
		private static List<GameObject> ms_vObjects = new List<GameObject>();
		private static List<KeyValuePair<string, Action>> ms_vScenes = new List<KeyValuePair<string, Action>>();
		private static List<KeyValuePair<Object, float>> ms_vDestroys = new List<KeyValuePair<Object, float>>();
		private static List<Component> ms_vPending = new List<Component>();
		private static List<Action> ms_vPosted = new List<Action>();
		private static Dictionary<string, MethodInfo> ms_vMethods = new Dictionary<string, MethodInfo>();
		private static int ms_nBuilding;
		private static string ms_sPendingLevel;

		// The fixed time step of a frame.
		public static float FrameTime = 1f / 30f;
		// Set by Application.Quit.
		public static bool QuitRequested;
		// Every line that Debug wrote, and whether it is echoed to the console.
		public static List<string> Log = new List<string>();
		public static bool EchoLog = true;

		// SCENES.
		public static void RegisterScene(string _Name, Action _Builder)
		{
			ms_vScenes.RemoveAll(p => p.Key == _Name);
			ms_vScenes.Add(new KeyValuePair<string, Action>(_Name, _Builder));
		}
		internal static int SceneIndex(string _Name) { return ms_vScenes.FindIndex(p => p.Key == _Name); }
		internal static string SceneName(int _Index) { return _Index >= 0 && _Index < ms_vScenes.Count ? ms_vScenes[_Index].Key : null; }
		internal static void RequestLoad(string _Name) { ms_sPendingLevel = _Name; }

		// Loads a scene at once: destroys all but DontDestroyOnLoad objects and runs its builder.
		public static void LoadScene(string _Name)
		{
			int nIndex = SceneIndex(_Name);
			if (nIndex < 0)
			{
				Debug.LogError("Level '" + _Name + "' couldn't be loaded because it is not registered.");
				return;
			}
			ms_sPendingLevel = null;
			foreach (GameObject coObject in new List<GameObject>(ms_vObjects))
				if (coObject.transform.m_Parent == null && !coObject.m_bDontDestroyOnLoad && !coObject.m_bDestroyed)
					DestroyNow(coObject);
			Application.ms_sLoadedLevelName = _Name;
			Application.ms_nLoadedLevel = nIndex;
			Time.ms_fLevelLoadTime = Time.time;
			Build(ms_vScenes[nIndex].Value);
		}

		// Runs a builder: components added by it wake only when it is done, as in a loaded scene.
		public static void Build(Action _Builder)
		{
			ms_nBuilding++;
			try { _Builder(); }
			finally { ms_nBuilding--; }
			if (ms_nBuilding == 0)
				WakePending();
		}

		// Makes an object an asset (a prefab): it leaves the scene, is never updated and survives loads.
		public static GameObject MakePrefab(GameObject _Object)
		{
			foreach (GameObject coObject in Subtree(_Object))
			{
				coObject.m_bPrefab = true;
				ms_vObjects.Remove(coObject);
			}
			return _Object;
		}

		// Runs an action at the start of the next frame (plugin callbacks).
		public static void Post(Action _Action) { lock (ms_vPosted) ms_vPosted.Add(_Action); }

		// Starts afresh: destroys every object, clears time, input, prefs, resources and the log.
		public static void Reset(string _PersistentDataPath)
		{
			foreach (GameObject coObject in new List<GameObject>(ms_vObjects))
				if (!coObject.m_bDestroyed && coObject.transform.m_Parent == null)
					DestroyNow(coObject);
			ms_vObjects.Clear();
			ms_vDestroys.Clear();
			ms_vPending.Clear();
			lock (ms_vPosted) ms_vPosted.Clear();
			ms_sPendingLevel = null;
			QuitRequested = false;
			Log.Clear();
			Time.Reset();
			Input.Reset();
			Resources.ms_vAssets.Clear();
			Application.Reset(_PersistentDataPath);
			PlayerPrefs.Reload();
		}

		// FRAMES.
		public static void Run(float _Seconds)
		{
			float fEnd = Time.time + _Seconds - FrameTime * 0.5f;
			while (Time.time < fEnd && !QuitRequested)
				Step();
		}
		public static void Steps(int _Frames)
		{
			for (int i = 0; i < _Frames && !QuitRequested; i++)
				Step();
		}

		public static void Step()
		{
			// Each frame moves game time by exactly FrameTime, however long it really takes,
			// unlike Unity, where Time.deltaTime follows the real length of the frame.
			Time.Advance(FrameTime);
			Input.BeginFrame();
			List<Action> vPosted;
			lock (ms_vPosted)
			{
				vPosted = new List<Action>(ms_vPosted);
				ms_vPosted.Clear();
			}
			foreach (Action fnPosted in vPosted)
				Guard(fnPosted);

			List<MonoBehaviour> vBehaviours = Behaviours();
			foreach (MonoBehaviour coBehaviour in vBehaviours)
				if (!coBehaviour.m_bStarted && IsRunning(coBehaviour))
				{
					coBehaviour.m_bStarted = true;
					CallRoutine(coBehaviour, "Start");
				}
			// No FixedUpdate message is sent in this stub, unlike Unity, which calls FixedUpdate
			// on its fixed time step, zero or more times before each frame's Update.
			Physics.UpdateTriggers();
			foreach (MonoBehaviour coBehaviour in vBehaviours)
				if (coBehaviour.m_bStarted && IsRunning(coBehaviour))
					Call(coBehaviour, "Update");
			foreach (MonoBehaviour coBehaviour in vBehaviours)
				RunInvokes(coBehaviour);
			foreach (MonoBehaviour coBehaviour in vBehaviours)
				foreach (Coroutine coCoroutine in new List<Coroutine>(coBehaviour.m_vCoroutines))
					if (!coCoroutine.m_bDone && IsDue(coCoroutine) && !coBehaviour.m_bDestroyed)
						Resume(coCoroutine);
			foreach (GameObject coObject in new List<GameObject>(ms_vObjects))
			{
				if (!coObject.activeInHierarchy)
					continue;
				foreach (Component coComponent in coObject.m_vComponents.ToArray())
				{
					if (coComponent is Animation && ((Behaviour)coComponent).enabled)
						Guard(() => ((Animation)coComponent).Advance(FrameTime));
					else if (coComponent is AudioSource)
						Guard(() => ((AudioSource)coComponent).Advance(FrameTime));
				}
			}
			foreach (MonoBehaviour coBehaviour in vBehaviours)
				if (coBehaviour.m_bStarted && IsRunning(coBehaviour))
					Call(coBehaviour, "LateUpdate");
			// As in Unity, OnGUI runs once for each GUI event: a layout and a repaint every frame.
			foreach (EventType eType in new[] { EventType.Layout, EventType.Repaint })
			{
				Event.current = new Event { type = eType };
				foreach (MonoBehaviour coBehaviour in vBehaviours)
					if (coBehaviour.m_bStarted && IsRunning(coBehaviour))
						Call(coBehaviour, "OnGUI");
			}
			Event.current = null;
			EndFrame();
		}

		private static void EndFrame()
		{
			foreach (KeyValuePair<Object, float> pDestroy in new List<KeyValuePair<Object, float>>(ms_vDestroys))
				if (pDestroy.Value <= Time.time + 0.0001f)
				{
					ms_vDestroys.Remove(pDestroy);
					if (!pDestroy.Key.m_bDestroyed)
						DestroyNow(pDestroy.Key);
				}
			if (ms_sPendingLevel != null)
				LoadScene(ms_sPendingLevel);
		}

		// Sends a message to every behaviour of every object (OnApplicationPause, OnApplicationQuit).
		public static void SendToAll(string _Method, object _Value)
		{
			foreach (MonoBehaviour coBehaviour in Behaviours())
				if (coBehaviour.gameObject.activeInHierarchy)
					Invoke(coBehaviour, _Method, _Value, false);
		}

		// OBJECTS.
		internal static void Register(GameObject _Object) { ms_vObjects.Add(_Object); }
		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach (GameObject coObject in ms_vObjects.ToArray())
				if (!coObject.m_bDestroyed)
					yield return coObject;
		}
		internal static List<GameObject> Subtree(GameObject _Object)
		{
			List<GameObject> vObjects = new List<GameObject>();
			vObjects.Add(_Object);
			for (int i = 0; i < vObjects.Count; i++)
				foreach (Transform coChild in vObjects[i].transform.m_vChildren)
					vObjects.Add(coChild.gameObject);
			return vObjects;
		}
		private static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> vBehaviours = new List<MonoBehaviour>();
			foreach (GameObject coObject in ms_vObjects.ToArray())
				if (!coObject.m_bDestroyed)
					foreach (Component coComponent in coObject.m_vComponents)
						if (coComponent is MonoBehaviour)
							vBehaviours.Add((MonoBehaviour)coComponent);
			return vBehaviours;
		}
		private static bool IsRunning(Behaviour _Behaviour)
		{
			return !_Behaviour.m_bDestroyed && _Behaviour.m_bAwoken && _Behaviour.enabled && _Behaviour.gameObject.activeInHierarchy;
		}

		// LIFECYCLE.
		internal static void Added(Component _Component)
		{
			if (ms_nBuilding > 0)
				ms_vPending.Add(_Component);
			else if (_Component.gameObject.activeInHierarchy)
				Wake(_Component);
		}
		private static void WakePending()
		{
			List<Component> vPending = new List<Component>(ms_vPending);
			ms_vPending.Clear();
			foreach (Component coComponent in vPending)
				if (!coComponent.m_bDestroyed && coComponent.gameObject.activeInHierarchy)
					Wake(coComponent);
		}
		private static void Wake(Component _Component)
		{
			Behaviour coBehaviour = _Component as Behaviour;
			if (coBehaviour == null || coBehaviour.m_bAwoken)
				return;
			coBehaviour.m_bAwoken = true;
			Call(coBehaviour, "Awake");
			if (coBehaviour.enabled && !coBehaviour.m_bDestroyed && coBehaviour.gameObject.activeInHierarchy)
			{
				Call(coBehaviour, "OnEnable");
				if (coBehaviour is AudioSource)
					((AudioSource)coBehaviour).OnAwake();
				else if (coBehaviour is Animation)
					((Animation)coBehaviour).OnAwake();
			}
		}
		internal static void Activate(GameObject _Object)
		{
			foreach (GameObject coObject in Subtree(_Object))
			{
				if (!coObject.activeInHierarchy)
					continue;
				foreach (Component coComponent in coObject.m_vComponents.ToArray())
				{
					Behaviour coBehaviour = coComponent as Behaviour;
					if (coBehaviour == null || coBehaviour.m_bDestroyed || ms_nBuilding > 0 && !coBehaviour.m_bAwoken)
						continue;
					if (!coBehaviour.m_bAwoken)
						Wake(coBehaviour);
					else if (coBehaviour.enabled)
						Call(coBehaviour, "OnEnable");
				}
			}
		}
		internal static List<Behaviour> EnabledBehaviours(GameObject _Object)
		{
			List<Behaviour> vBehaviours = new List<Behaviour>();
			foreach (GameObject coObject in Subtree(_Object))
				if (coObject.activeInHierarchy)
					foreach (Component coComponent in coObject.m_vComponents)
						if (coComponent is Behaviour && ((Behaviour)coComponent).m_bAwoken && ((Behaviour)coComponent).enabled)
							vBehaviours.Add((Behaviour)coComponent);
			return vBehaviours;
		}
		internal static void Deactivate(List<Behaviour> _Behaviours)
		{
			foreach (Behaviour coBehaviour in _Behaviours)
			{
				if (coBehaviour.m_bDestroyed)
					continue;
				Call(coBehaviour, "OnDisable");
				if (coBehaviour is MonoBehaviour)
					((MonoBehaviour)coBehaviour).StopAllCoroutines();
			}
		}

		// DESTROY.
		internal static void QueueDestroy(Object _Object, float _Time) { ms_vDestroys.Add(new KeyValuePair<Object, float>(_Object, _Time)); }
		internal static void DestroyNow(Object _Object)
		{
			if (_Object.m_bDestroyed)
				return;
			// Destroying a Transform destroys its whole object here, unlike Unity, which refuses
			// to destroy a Transform and logs an error.
			if (_Object is Transform)
				_Object = ((Transform)_Object).gameObject;
			GameObject coObject = _Object as GameObject;
			if (coObject != null)
			{
				List<GameObject> vObjects = Subtree(coObject);
				foreach (GameObject coChild in vObjects)
					if (coChild.activeInHierarchy)
						Deactivate(EnabledBehaviours(coChild).FindAll(b => b.gameObject == coChild));
				foreach (GameObject coChild in vObjects)
					foreach (Component coComponent in coChild.m_vComponents.ToArray())
						Finish(coComponent);
				foreach (GameObject coChild in vObjects)
				{
					coChild.m_bDestroyed = true;
					ms_vObjects.Remove(coChild);
				}
				if (coObject.transform.m_Parent != null)
					coObject.transform.m_Parent.m_vChildren.Remove(coObject.transform);
				return;
			}
			Component coComponentToDestroy = _Object as Component;
			if (coComponentToDestroy != null)
			{
				Behaviour coBehaviour = coComponentToDestroy as Behaviour;
				if (coBehaviour != null && coBehaviour.m_bAwoken && coBehaviour.enabled && coBehaviour.gameObject.activeInHierarchy)
					Deactivate(new List<Behaviour> { coBehaviour });
				Finish(coComponentToDestroy);
				coComponentToDestroy.gameObject.m_vComponents.Remove(coComponentToDestroy);
				return;
			}
			_Object.m_bDestroyed = true;
		}
		private static void Finish(Component _Component)
		{
			MonoBehaviour coBehaviour = _Component as MonoBehaviour;
			if (coBehaviour != null)
			{
				coBehaviour.StopAllCoroutines();
				coBehaviour.CancelInvoke();
				if (coBehaviour.m_bAwoken)
					Call(coBehaviour, "OnDestroy");
			}
			_Component.m_bDestroyed = true;
		}

		// METHODS BY NAME.
		private static MethodInfo Find(Type _Type, string _Method)
		{
			string sKey = _Type.FullName + ":" + _Method;
			MethodInfo coMethod;
			if (ms_vMethods.TryGetValue(sKey, out coMethod))
				return coMethod;
			for (Type tType = _Type; tType != null && coMethod == null; tType = tType.BaseType)
				foreach (MethodInfo coCandidate in tType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (coCandidate.Name == _Method && coCandidate.GetParameters().Length <= 1 && !coCandidate.IsGenericMethod)
					{
						coMethod = coCandidate;
						break;
					}
			ms_vMethods[sKey] = coMethod;
			return coMethod;
		}

		// Calls a method by name with no or one argument; null when the object has none.
		internal static object Invoke(Component _Target, string _Method, object _Value, bool _Log)
		{
			MethodInfo coMethod = Find(_Target.GetType(), _Method);
			if (coMethod == null)
			{
				if (_Log)
					Debug.LogError("Coroutine '" + _Method + "' couldn't be started!");
				return null;
			}
			ParameterInfo[] vParameters = coMethod.GetParameters();
			object[] vArgs = new object[vParameters.Length];
			if (vArgs.Length == 1)
				vArgs[0] = _Value == null && vParameters[0].ParameterType.IsValueType ? Activator.CreateInstance(vParameters[0].ParameterType) : _Value;
			try { return coMethod.Invoke(_Target, vArgs); }
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}
		internal static void Call(Behaviour _Target, string _Method) { if (_Target is MonoBehaviour) Invoke(_Target, _Method, null, false); }
		private static void CallRoutine(MonoBehaviour _Target, string _Method)
		{
			IEnumerator coRoutine = Invoke(_Target, _Method, null, false) as IEnumerator;
			if (coRoutine != null)
				_Target.StartRoutine(coRoutine, _Method);
		}
		internal static bool Send(GameObject _Object, string _Method, object _Value)
		{
			bool bReceived = false;
			foreach (Component coComponent in _Object.m_vComponents.ToArray())
			{
				MonoBehaviour coBehaviour = coComponent as MonoBehaviour;
				if (coBehaviour == null || coBehaviour.m_bDestroyed || Find(coBehaviour.GetType(), _Method) == null)
					continue;
				bReceived = true;
				IEnumerator coRoutine = Invoke(coBehaviour, _Method, _Value, false) as IEnumerator;
				if (coRoutine != null)
					coBehaviour.StartRoutine(coRoutine, _Method);
			}
			return bReceived;
		}
		private static void Guard(Action _Action)
		{
			try { _Action(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		// INVOKE AND COROUTINES.
		private static void RunInvokes(MonoBehaviour _Behaviour)
		{
			if (_Behaviour.m_bDestroyed || _Behaviour.m_vInvokes.Count == 0)
				return;
			foreach (KeyValuePair<string, float> pInvoke in _Behaviour.m_vInvokes.ToArray())
			{
				if (pInvoke.Value > Time.time + 0.0001f || !_Behaviour.m_vInvokes.Remove(pInvoke))
					continue;
				float fRate;
				if (_Behaviour.m_vRepeats.TryGetValue(pInvoke.Key, out fRate))
					_Behaviour.m_vInvokes.Add(new KeyValuePair<string, float>(pInvoke.Key, pInvoke.Value + fRate));
				// A method that is not found is skipped silently here, unlike Unity, which logs an
				// error that the invoked method couldn't be called.
				Invoke(_Behaviour, pInvoke.Key, null, false);
			}
		}
		private static bool IsDue(Coroutine _Coroutine)
		{
			object coWait = _Coroutine.m_Wait;
			if (coWait is WaitForSeconds)
				return Time.time + 0.0001f >= _Coroutine.m_fWaitUntil;
			if (coWait is Coroutine)
				return ((Coroutine)coWait).m_bDone;
			if (coWait is WWW)
				return ((WWW)coWait).WaitDone();
			// WaitForEndOfFrame is handled here like null or any other value, by frame count,
			// rather than at the end of the same frame after rendering and OnGUI as in Unity.
			return _Coroutine.m_fWaitUntil < Time.frameCount;
		}
		internal static void Resume(Coroutine _Coroutine)
		{
			while (!_Coroutine.m_bDone)
			{
				if (_Coroutine.m_vStack.Count == 0)
				{
					_Coroutine.m_bDone = true;
					break;
				}
				IEnumerator coTop = _Coroutine.m_vStack.Peek();
				bool bMoved;
				try { bMoved = coTop.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					_Coroutine.m_bDone = true;
					break;
				}
				if (!bMoved)
				{
					_Coroutine.m_vStack.Pop();
					continue;
				}
				object coCurrent = coTop.Current;
				if (coCurrent is IEnumerator)
				{
					_Coroutine.m_vStack.Push((IEnumerator)coCurrent);
					continue;
				}
				_Coroutine.m_Wait = coCurrent;
				_Coroutine.m_fWaitUntil = coCurrent is WaitForSeconds ? Time.time + ((WaitForSeconds)coCurrent).m_fSeconds : Time.frameCount;
				return;
			}
			_Coroutine.m_Owner.m_vCoroutines.Remove(_Coroutine);
		}

		// INSTANTIATE.
		internal static Object Clone(Object _Original, Vector3? _Position, Quaternion? _Rotation)
		{
			GameObject coSource = _Original as GameObject ?? (_Original is Component ? ((Component)_Original).gameObject : null);
			if (coSource == null)
				return CloneAsset(_Original);
			Dictionary<object, object> vMap = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<GameObject> vSources = Subtree(coSource);
			ms_nBuilding++;
			try
			{
				foreach (GameObject coObject in vSources)
				{
					GameObject coClone = new GameObject(coObject == coSource ? coObject.name + "(Clone)" : coObject.name);
					coClone.layer = coObject.layer;
					coClone.tag = coObject.tag;
					coClone.SetActive(coObject.activeSelf);
					vMap[coObject] = coClone;
					vMap[coObject.transform] = coClone.transform;
					foreach (Component coComponent in coObject.m_vComponents)
						if (!(coComponent is Transform) && !coComponent.m_bDestroyed)
						{
							Component coNew = (Component)Activator.CreateInstance(coComponent.GetType(), true);
							coNew.m_GameObject = coClone;
							coClone.m_vComponents.Add(coNew);
							vMap[coComponent] = coNew;
						}
				}
				foreach (GameObject coObject in vSources)
				{
					Transform coTransform = (Transform)vMap[coObject.transform];
					if (coObject != coSource)
						coTransform.SetParent((Transform)vMap[coObject.transform.m_Parent], false);
					coTransform.localPosition = coObject.transform.localPosition;
					coTransform.localRotation = coObject.transform.localRotation;
					coTransform.localScale = coObject.transform.localScale;
					foreach (Component coComponent in coObject.m_vComponents)
						if (!(coComponent is Transform) && vMap.ContainsKey(coComponent))
						{
							CopyFields(coComponent, vMap[coComponent], vMap, 0);
							ms_vPending.Add((Component)vMap[coComponent]);
						}
				}
				GameObject coRoot = (GameObject)vMap[coSource];
				if (_Position.HasValue)
					coRoot.transform.position = _Position.Value;
				if (_Rotation.HasValue)
					coRoot.transform.rotation = _Rotation.Value;
			}
			finally { ms_nBuilding--; }
			if (ms_nBuilding == 0)
				WakePending();
			return (Object)vMap[_Original];
		}
		private static Object CloneAsset(Object _Original)
		{
			Object coClone = (Object)Activator.CreateInstance(_Original.GetType(), true);
			CopyFields(_Original, coClone, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), 0);
			coClone.name = _Original.name + "(Clone)";
			return coClone;
		}
		private static void CopyFields(object _Source, object _Target, Dictionary<object, object> _Map, int _Depth)
		{
			bool bEngine = _Source.GetType().Assembly == typeof(Driver).Assembly;
			for (Type tType = _Source.GetType(); tType != null && tType != typeof(Object) && tType != typeof(object); tType = tType.BaseType)
				foreach (FieldInfo coField in tType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (coField.IsNotSerialized || coField.IsInitOnly)
						continue;
					if (!bEngine && tType.Assembly != typeof(Driver).Assembly && !coField.IsPublic && coField.GetCustomAttribute(typeof(SerializeField)) == null)
						continue;
					coField.SetValue(_Target, Remap(coField.GetValue(_Source), _Map, _Depth));
				}
		}
		private static object Remap(object _Value, Dictionary<object, object> _Map, int _Depth)
		{
			if (_Value == null || _Value is string || _Value.GetType().IsPrimitive || _Value.GetType().IsEnum || _Depth > 8)
				return _Value;
			object coMapped;
			if (_Map.TryGetValue(_Value, out coMapped))
				return coMapped;
			if (_Value is Object)
				return _Value;
			Type tType = _Value.GetType();
			if (_Value is Array)
			{
				Array vSource = (Array)_Value;
				Array vCopy = Array.CreateInstance(tType.GetElementType(), vSource.Length);
				for (int i = 0; i < vSource.Length; i++)
					vCopy.SetValue(Remap(vSource.GetValue(i), _Map, _Depth + 1), i);
				return vCopy;
			}
			if (tType.IsGenericType && tType.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList vCopy = (IList)Activator.CreateInstance(tType);
				foreach (object coItem in (IList)_Value)
					vCopy.Add(Remap(coItem, _Map, _Depth + 1));
				return vCopy;
			}
			if (tType.IsClass && tType.IsSerializable && !(_Value is Delegate))
			{
				object coCopy = Activator.CreateInstance(tType, true);
				CopyFields(_Value, coCopy, _Map, _Depth + 1);
				return coCopy;
			}
			// Any other object, such as an instance of a class not marked Serializable, is shared
			// by reference between the original and the clone here, unlike Unity, which does not
			// serialize such a field, so its clone keeps the field's initial value.
			return _Value;
		}

		// INPUT, FOR THE START AND THE TESTS.
		public static void TouchDown(Vector2 _Position) { Input.ms_bHeld = true; Input.ms_vPosition = _Position; }
		public static void TouchMove(Vector2 _Position) { Input.ms_vPosition = _Position; }
		public static void TouchUp() { Input.ms_bHeld = false; }
		public static void PressKey(KeyCode _Key) { Input.ms_vPressed.Add(_Key); }
		public static void SetAcceleration(Vector3 _Acceleration) { Input.acceleration = _Acceleration; }
		public static void TypeText(string _Text)
		{
			if (TouchScreenKeyboard.ms_Current != null)
			{
				TouchScreenKeyboard.ms_Current.text = _Text;
				TouchScreenKeyboard.ms_Current.done = true;
				TouchScreenKeyboard.ms_Current.active = false;
			}
		}
		public static void RegisterResource(string _Path, Object _Asset) { Resources.ms_vAssets[_Path] = _Asset; }
	}
}
