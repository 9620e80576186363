// Stand-in for the Unity engine (UnityEngine): RGBA colours.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Color : IEquatable<Color>
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float _R, float _G, float _B, float _A) { r = _R; g = _G; b = _B; a = _A; }
		public Color(float _R, float _G, float _B) { r = _R; g = _G; b = _B; a = 1f; }

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.921568632f, 0.0156862754f, 1f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

		// Interpolates with t clamped to 0..1.
		public static Color Lerp(Color _A, Color _B, float _T)
		{
			_T = Mathf.Clamp01(_T);
			return new Color(_A.r + (_B.r - _A.r) * _T, _A.g + (_B.g - _A.g) * _T, _A.b + (_B.b - _A.b) * _T, _A.a + (_B.a - _A.a) * _T);
		}

		public static Color operator +(Color _A, Color _B) { return new Color(_A.r + _B.r, _A.g + _B.g, _A.b + _B.b, _A.a + _B.a); }
		public static Color operator -(Color _A, Color _B) { return new Color(_A.r - _B.r, _A.g - _B.g, _A.b - _B.b, _A.a - _B.a); }
		public static Color operator *(Color _A, Color _B) { return new Color(_A.r * _B.r, _A.g * _B.g, _A.b * _B.b, _A.a * _B.a); }
		public static Color operator *(Color _A, float _B) { return new Color(_A.r * _B, _A.g * _B, _A.b * _B, _A.a * _B); }
		public static Color operator *(float _B, Color _A) { return new Color(_A.r * _B, _A.g * _B, _A.b * _B, _A.a * _B); }
		public static Color operator /(Color _A, float _B) { return new Color(_A.r / _B, _A.g / _B, _A.b / _B, _A.a / _B); }

		// Approximate equality, as Unity does (through its Vector4 comparison).
		public static bool operator ==(Color _A, Color _B)
		{
			float fR = _A.r - _B.r, fG = _A.g - _B.g, fB = _A.b - _B.b, fA = _A.a - _B.a;
			return fR * fR + fG * fG + fB * fB + fA * fA < 9.99999944E-11f;
		}

		public static bool operator !=(Color _A, Color _B) { return !(_A == _B); }

		public bool Equals(Color _Other) { return r.Equals(_Other.r) && g.Equals(_Other.g) && b.Equals(_Other.b) && a.Equals(_Other.a); }
		public override bool Equals(object _Other) { return _Other is Color && Equals((Color)_Other); }
		public override int GetHashCode() { return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1); }

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}
}
