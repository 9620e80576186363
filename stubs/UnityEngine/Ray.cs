// Stand-in for the Unity engine (UnityEngine): rays.
using System;

namespace UnityEngine
{
	public struct Ray
	{
		private Vector3 m_vOrigin;
		private Vector3 m_vDirection;

		public Ray(Vector3 _Origin, Vector3 _Direction)
		{
			m_vOrigin = _Origin;
			m_vDirection = _Direction.normalized;
		}

		public Vector3 origin { get { return m_vOrigin; } set { m_vOrigin = value; } }
		public Vector3 direction { get { return m_vDirection; } set { m_vDirection = value.normalized; } }

		// Point at the given distance along the ray.
		public Vector3 GetPoint(float _Distance) { return m_vOrigin + m_vDirection * _Distance; }

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "Origin: {0}, Dir: {1}", m_vOrigin, m_vDirection);
		}
	}
}
