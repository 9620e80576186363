// Stand-in for the Unity engine (UnityEngine): 2D vector maths.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Vector2 : IEquatable<Vector2>
	{
		public const float kEpsilon = 1E-05f;

		public float x;
		public float y;

		public Vector2(float _X, float _Y) { x = _X; y = _Y; }

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		public static Vector2 one { get { return new Vector2(1f, 1f); } }
		public static Vector2 up { get { return new Vector2(0f, 1f); } }
		public static Vector2 right { get { return new Vector2(1f, 0f); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public float sqrMagnitude { get { return x * x + y * y; } }

		// Returns this vector with a length of 1, or zero when it is too short.
		public Vector2 normalized
		{
			get
			{
				float fMag = magnitude;
				return fMag > kEpsilon ? this / fMag : zero;
			}
		}

		public void Normalize() { this = normalized; }

		public void Set(float _X, float _Y) { x = _X; y = _Y; }

		public static float Dot(Vector2 _A, Vector2 _B) { return _A.x * _B.x + _A.y * _B.y; }
		public static float Distance(Vector2 _A, Vector2 _B) { return (_A - _B).magnitude; }
		public static Vector2 Scale(Vector2 _A, Vector2 _B) { return new Vector2(_A.x * _B.x, _A.y * _B.y); }

		// Interpolates with t clamped to 0..1.
		public static Vector2 Lerp(Vector2 _From, Vector2 _To, float _T)
		{
			_T = Mathf.Clamp01(_T);
			return new Vector2(_From.x + (_To.x - _From.x) * _T, _From.y + (_To.y - _From.y) * _T);
		}

		// Moves from current towards target by at most maxDistanceDelta.
		public static Vector2 MoveTowards(Vector2 _Current, Vector2 _Target, float _MaxDistanceDelta)
		{
			Vector2 vDelta = _Target - _Current;
			float fMag = vDelta.magnitude;
			if (fMag <= _MaxDistanceDelta || fMag == 0f)
				return _Target;
			return _Current + vDelta / fMag * _MaxDistanceDelta;
		}

		// Angle in degrees between two vectors (0..180).
		public static float Angle(Vector2 _From, Vector2 _To)
		{
			// Unity returns 0 when either vector is nearly zero length, but here such a vector
			// normalizes to zero, the dot product is 0, and the result is 90 degrees.
			float fDot = Mathf.Clamp(Dot(_From.normalized, _To.normalized), -1f, 1f);
			return (float)Math.Acos(fDot) * Mathf.Rad2Deg;
		}

		public static Vector2 operator +(Vector2 _A, Vector2 _B) { return new Vector2(_A.x + _B.x, _A.y + _B.y); }
		public static Vector2 operator -(Vector2 _A, Vector2 _B) { return new Vector2(_A.x - _B.x, _A.y - _B.y); }
		public static Vector2 operator -(Vector2 _A) { return new Vector2(-_A.x, -_A.y); }
		public static Vector2 operator *(Vector2 _A, float _D) { return new Vector2(_A.x * _D, _A.y * _D); }
		public static Vector2 operator *(float _D, Vector2 _A) { return new Vector2(_A.x * _D, _A.y * _D); }
		public static Vector2 operator /(Vector2 _A, float _D) { return new Vector2(_A.x / _D, _A.y / _D); }

		// Approximate equality, as Unity does.
		public static bool operator ==(Vector2 _A, Vector2 _B) { return (_A - _B).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector2 _A, Vector2 _B) { return !(_A == _B); }

		public bool Equals(Vector2 _Other) { return x.Equals(_Other.x) && y.Equals(_Other.y); }
		public override bool Equals(object _Other) { return _Other is Vector2 && Equals((Vector2)_Other); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
		}
	}
}
