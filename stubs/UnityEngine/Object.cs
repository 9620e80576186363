// Stand-in for the Unity engine (UnityEngine): the base of every engine object, with Unity's null
// comparison for destroyed objects, Destroy, Instantiate and the object searches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private static int ms_nNextID = 1;
		private int m_nInstanceID = ms_nNextID++;
		private string m_sName = "";
		[NonSerialized] internal bool m_bDestroyed;

		public virtual string name { get { return m_sName; } set { m_sName = value; } }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object _Other) { return ReferenceEquals(this, _Other) || (_Other == null && m_bDestroyed); }
		public override int GetHashCode() { return m_nInstanceID; }

		private static bool IsNull(Object _Object) { return ReferenceEquals(_Object, null) || _Object.m_bDestroyed; }

		public static implicit operator bool(Object _Object) { return !IsNull(_Object); }

		public static bool operator ==(Object _A, Object _B)
		{
			if (IsNull(_A) || IsNull(_B))
				return IsNull(_A) && IsNull(_B);
			return ReferenceEquals(_A, _B);
		}

		public static bool operator !=(Object _A, Object _B) { return !(_A == _B); }

		// DESTROY.
		public static void Destroy(Object _Object) { Destroy(_Object, 0f); }
		public static void Destroy(Object _Object, float _Delay)
		{
			if (IsNull(_Object))
				return;
			Driver.QueueDestroy(_Object, Time.time + _Delay);
		}
		public static void DestroyObject(Object _Object) { Destroy(_Object, 0f); }
		public static void DestroyObject(Object _Object, float _Delay) { Destroy(_Object, _Delay); }
		public static void DestroyImmediate(Object _Object) { if (!IsNull(_Object)) Driver.DestroyNow(_Object); }

		/// <summary>
		/// A child object marks its root as kept here. Unity accepts only root objects and warns
		/// for others.
		/// </summary>
		public static void DontDestroyOnLoad(Object _Object)
		{
			GameObject coObject = _Object as GameObject;
			if (coObject == null && _Object is Component)
				coObject = ((Component)_Object).gameObject;
			if (coObject != null)
				coObject.transform.root.gameObject.m_bDontDestroyOnLoad = true;
		}

		// INSTANTIATE.
		public static Object Instantiate(Object _Original) { return Driver.Clone(_Original, null, null); }
		public static Object Instantiate(Object _Original, Vector3 _Position, Quaternion _Rotation) { return Driver.Clone(_Original, _Position, _Rotation); }
		public static T Instantiate<T>(T _Original) where T : Object { return (T)Driver.Clone(_Original, null, null); }

		// FIND.
		public static Object FindObjectOfType(Type _Type)
		{
			Object[] vFound = FindObjectsOfType(_Type);
			return vFound.Length > 0 ? vFound[0] : null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object[] FindObjectsOfType(Type _Type)
		{
			List<Object> vFound = new List<Object>();
			foreach (GameObject coObject in Driver.SceneObjects())
			{
				if (!coObject.activeInHierarchy)
					continue;
				if (_Type.IsAssignableFrom(typeof(GameObject)))
					vFound.Add(coObject);
				foreach (Component coComponent in coObject.m_vComponents)
					if (_Type.IsInstanceOfType(coComponent))
						vFound.Add(coComponent);
			}
			return vFound.ToArray();
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }
	}
}
