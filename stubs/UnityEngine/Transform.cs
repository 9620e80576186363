// Stand-in for the Unity engine (UnityEngine): Transform, the object tree with local and world
// position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform m_Parent;
		[NonSerialized] internal List<Transform> m_vChildren = new List<Transform>();
		private Vector3 m_vLocalPosition = Vector3.zero;
		private Quaternion m_qLocalRotation = Quaternion.identity;
		private Vector3 m_vLocalScale = Vector3.one;

		internal Transform() { }

		// LOCAL.
		public Vector3 localPosition { get { return m_vLocalPosition; } set { m_vLocalPosition = value; } }
		public Quaternion localRotation { get { return m_qLocalRotation; } set { m_qLocalRotation = value; } }
		public Vector3 localScale { get { return m_vLocalScale; } set { m_vLocalScale = value; } }
		public Vector3 localEulerAngles { get { return m_qLocalRotation.eulerAngles; } set { m_qLocalRotation = Quaternion.Euler(value); } }

		// WORLD.
		public Vector3 position
		{
			get { return m_Parent == null ? m_vLocalPosition : m_Parent.TransformPoint(m_vLocalPosition); }
			set { m_vLocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_Parent == null ? m_qLocalRotation : m_Parent.rotation * m_qLocalRotation; }
			set { m_qLocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		/// <summary>
		/// Unity derives lossyScale from the full world matrix, so a rotated parent skews it, but
		/// here it is only the product of the local scales up the parent chain, with rotation
		/// ignored.
		/// </summary>
		public Vector3 lossyScale { get { return m_Parent == null ? m_vLocalScale : Vector3.Scale(m_Parent.lossyScale, m_vLocalScale); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 _Point)
		{
			Vector3 vPoint = m_vLocalPosition + m_qLocalRotation * Vector3.Scale(m_vLocalScale, _Point);
			return m_Parent == null ? vPoint : m_Parent.TransformPoint(vPoint);
		}
		public Vector3 InverseTransformPoint(Vector3 _Point)
		{
			Vector3 vPoint = m_Parent == null ? _Point : m_Parent.InverseTransformPoint(_Point);
			return Divide(Quaternion.Inverse(m_qLocalRotation) * (vPoint - m_vLocalPosition), m_vLocalScale);
		}
		public Vector3 TransformDirection(Vector3 _Direction) { return rotation * _Direction; }
		internal static Vector3 Divide(Vector3 _A, Vector3 _B)
		{
			return new Vector3(_B.x == 0 ? 0 : _A.x / _B.x, _B.y == 0 ? 0 : _A.y / _B.y, _B.z == 0 ? 0 : _A.z / _B.z);
		}

		public void Rotate(Vector3 _Euler) { Rotate(_Euler, Space.Self); }
		public void Rotate(Vector3 _Euler, Space _Space)
		{
			if (_Space == Space.Self)
				m_qLocalRotation = m_qLocalRotation * Quaternion.Euler(_Euler);
			else
				rotation = Quaternion.Euler(_Euler) * rotation;
		}
		public void Rotate(float _X, float _Y, float _Z) { Rotate(new Vector3(_X, _Y, _Z)); }

		// HIERARCHY.
		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
		public void SetParent(Transform _Parent) { SetParent(_Parent, true); }
		public void SetParent(Transform _Parent, bool _WorldPositionStays)
		{
			Vector3 vPosition = position;
			Quaternion qRotation = rotation;
			Vector3 vScale = lossyScale;
			if (m_Parent != null)
				m_Parent.m_vChildren.Remove(this);
			m_Parent = _Parent;
			if (m_Parent != null)
				m_Parent.m_vChildren.Add(this);
			if (_WorldPositionStays)
			{
				position = vPosition;
				rotation = qRotation;
				m_vLocalScale = m_Parent == null ? vScale : Divide(vScale, m_Parent.lossyScale);
			}
		}
		public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }
		public int childCount { get { return m_vChildren.Count; } }
		public Transform GetChild(int _Index) { return m_vChildren[_Index]; }
		public Transform Find(string _Path)
		{
			Transform coCurrent = this;
			foreach (string sName in _Path.Split('/'))
			{
				Transform coNext = null;
				foreach (Transform coChild in coCurrent.m_vChildren)
					if (coChild.name == sName && !coChild.m_bDestroyed)
					{
						coNext = coChild;
						break;
					}
				if (coNext == null)
					return null;
				coCurrent = coNext;
			}
			return coCurrent;
		}
		public Transform FindChild(string _Path) { return Find(_Path); }
		/// <summary>
		/// Unity's enumerator reads the live child list by index, so children moved away during a
		/// loop can be skipped, but this stub iterates a copy of the list taken when the loop
		/// starts.
		/// </summary>
		public IEnumerator GetEnumerator() { return new List<Transform>(m_vChildren).GetEnumerator(); }
	}
}
