// Stand-in for the Unity engine (UnityEngine): 3D vector maths.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Vector3 : IEquatable<Vector3>
	{
		public const float kEpsilon = 1E-05f;

		public float x;
		public float y;
		public float z;

		public Vector3(float _X, float _Y, float _Z) { x = _X; y = _Y; z = _Z; }
		public Vector3(float _X, float _Y) { x = _X; y = _Y; z = 0f; }

		public float this[int _Index]
		{
			// Unity throws IndexOutOfRangeException for any index other than 0, 1 or 2, but here
			// every such index reads or writes z.
			get { return _Index == 0 ? x : _Index == 1 ? y : z; }
			set { if (_Index == 0) x = value; else if (_Index == 1) y = value; else z = value; }
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }

		// Returns this vector with a length of 1, or zero when it is too short.
		public Vector3 normalized
		{
			get
			{
				float fMag = magnitude;
				return fMag > kEpsilon ? this / fMag : zero;
			}
		}

		// Makes this vector a length of 1, or zero when it is too short.
		public void Normalize() { this = normalized; }

		public void Set(float _X, float _Y, float _Z) { x = _X; y = _Y; z = _Z; }

		public static float Dot(Vector3 _A, Vector3 _B) { return _A.x * _B.x + _A.y * _B.y + _A.z * _B.z; }

		public static Vector3 Cross(Vector3 _A, Vector3 _B)
		{
			return new Vector3(_A.y * _B.z - _A.z * _B.y, _A.z * _B.x - _A.x * _B.z, _A.x * _B.y - _A.y * _B.x);
		}

		public static float Distance(Vector3 _A, Vector3 _B) { return (_A - _B).magnitude; }

		// Interpolates with t clamped to 0..1.
		public static Vector3 Lerp(Vector3 _From, Vector3 _To, float _T)
		{
			_T = Mathf.Clamp01(_T);
			return new Vector3(_From.x + (_To.x - _From.x) * _T, _From.y + (_To.y - _From.y) * _T, _From.z + (_To.z - _From.z) * _T);
		}

		// Moves from current towards target by at most maxDistanceDelta.
		public static Vector3 MoveTowards(Vector3 _Current, Vector3 _Target, float _MaxDistanceDelta)
		{
			Vector3 vDelta = _Target - _Current;
			float fMag = vDelta.magnitude;
			if (fMag <= _MaxDistanceDelta || fMag == 0f)
				return _Target;
			return _Current + vDelta / fMag * _MaxDistanceDelta;
		}

		// Angle in degrees between two vectors (0..180).
		public static float Angle(Vector3 _From, Vector3 _To)
		{
			// A zero-length vector gives 90 degrees here because it normalizes to zero, while
			// Unity returns 0 for it.
			float fDot = Mathf.Clamp(Dot(_From.normalized, _To.normalized), -1f, 1f);
			return (float)Math.Acos(fDot) * Mathf.Rad2Deg;
		}

		public static Vector3 Scale(Vector3 _A, Vector3 _B) { return new Vector3(_A.x * _B.x, _A.y * _B.y, _A.z * _B.z); }

		// Multiplies this vector component-wise by another.
		public void Scale(Vector3 _Scale) { x *= _Scale.x; y *= _Scale.y; z *= _Scale.z; }

		public static Vector3 Min(Vector3 _A, Vector3 _B) { return new Vector3(Math.Min(_A.x, _B.x), Math.Min(_A.y, _B.y), Math.Min(_A.z, _B.z)); }
		public static Vector3 Max(Vector3 _A, Vector3 _B) { return new Vector3(Math.Max(_A.x, _B.x), Math.Max(_A.y, _B.y), Math.Max(_A.z, _B.z)); }

		public static Vector3 SmoothDamp(Vector3 _Current, Vector3 _Target, ref Vector3 _CurrentVelocity, float _SmoothTime)
		{
			return SmoothDamp(_Current, _Target, ref _CurrentVelocity, _SmoothTime, Mathf.Infinity, Time.deltaTime);
		}

		public static Vector3 SmoothDamp(Vector3 _Current, Vector3 _Target, ref Vector3 _CurrentVelocity, float _SmoothTime, float _MaxSpeed)
		{
			return SmoothDamp(_Current, _Target, ref _CurrentVelocity, _SmoothTime, _MaxSpeed, Time.deltaTime);
		}

		// Critically damped spring towards target (Unity's formula), without overshooting it.
		public static Vector3 SmoothDamp(Vector3 _Current, Vector3 _Target, ref Vector3 _CurrentVelocity, float _SmoothTime, float _MaxSpeed, float _DeltaTime)
		{
			_SmoothTime = Math.Max(0.0001f, _SmoothTime);
			float fOmega = 2f / _SmoothTime;
			float fX = fOmega * _DeltaTime;
			float fExp = 1f / (1f + fX + 0.48f * fX * fX + 0.235f * fX * fX * fX);
			Vector3 vChange = _Current - _Target;
			if (vChange.magnitude > _MaxSpeed * _SmoothTime)
				vChange = vChange.normalized * (_MaxSpeed * _SmoothTime);
			Vector3 vOriginalTo = _Target;
			_Target = _Current - vChange;
			Vector3 vTemp = (_CurrentVelocity + vChange * fOmega) * _DeltaTime;
			_CurrentVelocity = (_CurrentVelocity - vTemp * fOmega) * fExp;
			Vector3 vOutput = _Target + (vChange + vTemp) * fExp;
			// Stops at the target rather than passing it.
			if (Dot(vOriginalTo - _Current, vOutput - vOriginalTo) > 0f)
			{
				vOutput = vOriginalTo;
				_CurrentVelocity = _DeltaTime > 0f ? (vOutput - vOriginalTo) / _DeltaTime : zero;
			}
			return vOutput;
		}

		public static Vector3 operator +(Vector3 _A, Vector3 _B) { return new Vector3(_A.x + _B.x, _A.y + _B.y, _A.z + _B.z); }
		public static Vector3 operator -(Vector3 _A, Vector3 _B) { return new Vector3(_A.x - _B.x, _A.y - _B.y, _A.z - _B.z); }
		public static Vector3 operator -(Vector3 _A) { return new Vector3(-_A.x, -_A.y, -_A.z); }
		public static Vector3 operator *(Vector3 _A, float _D) { return new Vector3(_A.x * _D, _A.y * _D, _A.z * _D); }
		public static Vector3 operator *(float _D, Vector3 _A) { return new Vector3(_A.x * _D, _A.y * _D, _A.z * _D); }
		public static Vector3 operator /(Vector3 _A, float _D) { return new Vector3(_A.x / _D, _A.y / _D, _A.z / _D); }

		// Approximate equality, as Unity does.
		public static bool operator ==(Vector3 _A, Vector3 _B) { return (_A - _B).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector3 _A, Vector3 _B) { return !(_A == _B); }

		public static implicit operator Vector2(Vector3 _V) { return new Vector2(_V.x, _V.y); }
		public static implicit operator Vector3(Vector2 _V) { return new Vector3(_V.x, _V.y, 0f); }

		public bool Equals(Vector3 _Other) { return x.Equals(_Other.x) && y.Equals(_Other.y) && z.Equals(_Other.z); }
		public override bool Equals(object _Other) { return _Other is Vector3 && Equals((Vector3)_Other); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}

		public string ToString(string _Format)
		{
			return "(" + x.ToString(_Format, System.Globalization.CultureInfo.InvariantCulture) + ", " + y.ToString(_Format, System.Globalization.CultureInfo.InvariantCulture) + ", " + z.ToString(_Format, System.Globalization.CultureInfo.InvariantCulture) + ")";
		}
	}
}
