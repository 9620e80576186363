// Stand-in for the Unity engine (UnityEngine): 2D rectangles.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Rect : IEquatable<Rect>
	{
		private float m_fXMin;
		private float m_fYMin;
		private float m_fWidth;
		private float m_fHeight;

		public Rect(float _Left, float _Top, float _Width, float _Height)
		{
			m_fXMin = _Left;
			m_fYMin = _Top;
			m_fWidth = _Width;
			m_fHeight = _Height;
		}

		public float x { get { return m_fXMin; } set { m_fXMin = value; } }
		public float y { get { return m_fYMin; } set { m_fYMin = value; } }
		public float width { get { return m_fWidth; } set { m_fWidth = value; } }
		public float height { get { return m_fHeight; } set { m_fHeight = value; } }

		// Setting a min edge keeps the opposite edge in place.
		public float xMin { get { return m_fXMin; } set { float fXMax = xMax; m_fXMin = value; m_fWidth = fXMax - m_fXMin; } }
		public float yMin { get { return m_fYMin; } set { float fYMax = yMax; m_fYMin = value; m_fHeight = fYMax - m_fYMin; } }
		public float xMax { get { return m_fXMin + m_fWidth; } set { m_fWidth = value - m_fXMin; } }
		public float yMax { get { return m_fYMin + m_fHeight; } set { m_fHeight = value - m_fYMin; } }

		public Vector2 center
		{
			get { return new Vector2(m_fXMin + m_fWidth * 0.5f, m_fYMin + m_fHeight * 0.5f); }
			set { m_fXMin = value.x - m_fWidth * 0.5f; m_fYMin = value.y - m_fHeight * 0.5f; }
		}

		public Vector2 position { get { return new Vector2(m_fXMin, m_fYMin); } set { m_fXMin = value.x; m_fYMin = value.y; } }
		public Vector2 size { get { return new Vector2(m_fWidth, m_fHeight); } set { m_fWidth = value.x; m_fHeight = value.y; } }

		// True when the point lies inside (min edges included, max edges excluded).
		public bool Contains(Vector2 _Point)
		{
			return _Point.x >= xMin && _Point.x < xMax && _Point.y >= yMin && _Point.y < yMax;
		}

		public bool Contains(Vector3 _Point)
		{
			return _Point.x >= xMin && _Point.x < xMax && _Point.y >= yMin && _Point.y < yMax;
		}

		public static bool operator ==(Rect _A, Rect _B) { return _A.Equals(_B); }
		public static bool operator !=(Rect _A, Rect _B) { return !_A.Equals(_B); }

		public bool Equals(Rect _Other)
		{
			return m_fXMin == _Other.m_fXMin && m_fYMin == _Other.m_fYMin && m_fWidth == _Other.m_fWidth && m_fHeight == _Other.m_fHeight;
		}

		public override bool Equals(object _Other) { return _Other is Rect && Equals((Rect)_Other); }
		public override int GetHashCode() { return m_fXMin.GetHashCode() ^ (m_fWidth.GetHashCode() << 2) ^ (m_fYMin.GetHashCode() >> 2) ^ (m_fHeight.GetHashCode() >> 1); }

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
		}
	}
}
