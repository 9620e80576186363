// Stand-in for the Unity engine (UnityEngine): axis-aligned bounding boxes.
using System;

namespace UnityEngine
{
	public struct Bounds : IEquatable<Bounds>
	{
		private Vector3 m_vCenter;
		private Vector3 m_vExtents;

		public Bounds(Vector3 _Center, Vector3 _Size)
		{
			m_vCenter = _Center;
			m_vExtents = _Size * 0.5f;
		}

		public Vector3 center { get { return m_vCenter; } set { m_vCenter = value; } }
		public Vector3 size { get { return m_vExtents * 2f; } set { m_vExtents = value * 0.5f; } }
		public Vector3 extents { get { return m_vExtents; } set { m_vExtents = value; } }
		public Vector3 min { get { return m_vCenter - m_vExtents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return m_vCenter + m_vExtents; } set { SetMinMax(min, value); } }

		public void SetMinMax(Vector3 _Min, Vector3 _Max)
		{
			m_vExtents = (_Max - _Min) * 0.5f;
			m_vCenter = _Min + m_vExtents;
		}

		// True when the point is inside or on the box.
		public bool Contains(Vector3 _Point)
		{
			Vector3 vMin = min, vMax = max;
			return _Point.x >= vMin.x && _Point.x <= vMax.x && _Point.y >= vMin.y && _Point.y <= vMax.y && _Point.z >= vMin.z && _Point.z <= vMax.z;
		}

		// Grows the box to include the point.
		public void Encapsulate(Vector3 _Point) { SetMinMax(Vector3.Min(min, _Point), Vector3.Max(max, _Point)); }

		// Grows the box to include the other box.
		public void Encapsulate(Bounds _Bounds)
		{
			Encapsulate(_Bounds.min);
			Encapsulate(_Bounds.max);
		}

		public void Expand(float _Amount) { m_vExtents += new Vector3(_Amount, _Amount, _Amount) * 0.5f; }

		// True when the boxes overlap or touch.
		public bool Intersects(Bounds _Bounds)
		{
			Vector3 vMinA = min, vMaxA = max, vMinB = _Bounds.min, vMaxB = _Bounds.max;
			return vMinA.x <= vMaxB.x && vMaxA.x >= vMinB.x && vMinA.y <= vMaxB.y && vMaxA.y >= vMinB.y && vMinA.z <= vMaxB.z && vMaxA.z >= vMinB.z;
		}

		public static bool operator ==(Bounds _A, Bounds _B) { return _A.center == _B.center && _A.extents == _B.extents; }
		public static bool operator !=(Bounds _A, Bounds _B) { return !(_A == _B); }

		public bool Equals(Bounds _Other) { return m_vCenter.Equals(_Other.m_vCenter) && m_vExtents.Equals(_Other.m_vExtents); }
		public override bool Equals(object _Other) { return _Other is Bounds && Equals((Bounds)_Other); }
		public override int GetHashCode() { return m_vCenter.GetHashCode() ^ (m_vExtents.GetHashCode() << 2); }

		public override string ToString() { return "Center: " + m_vCenter + ", Extents: " + m_vExtents; }
	}
}
