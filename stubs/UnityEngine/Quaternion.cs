// Stand-in for the Unity engine (UnityEngine): rotations as quaternions.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Quaternion : IEquatable<Quaternion>
	{
		public const float kEpsilon = 1E-06f;

		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float _X, float _Y, float _Z, float _W) { x = _X; y = _Y; z = _Z; w = _W; }

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public void Set(float _X, float _Y, float _Z, float _W) { x = _X; y = _Y; z = _Z; w = _W; }

		// Euler angles in degrees, each in 0..360, for a rotation applied Z, then X, then Y.
		public Vector3 eulerAngles
		{
			get
			{
				// Rows 0..2 of the rotation matrix, only the terms needed.
				float fM02 = 2f * (x * z + w * y);
				float fM10 = 2f * (x * y + w * z);
				float fM11 = 1f - 2f * (x * x + z * z);
				float fM12 = 2f * (y * z - w * x);
				float fM22 = 1f - 2f * (x * x + y * y);
				float fSinX = Mathf.Clamp(-fM12, -1f, 1f);
				float fX, fY, fZ;
				if (Math.Abs(fSinX) < 0.999999f)
				{
					fX = (float)Math.Asin(fSinX);
					fY = (float)Math.Atan2(fM02, fM22);
					fZ = (float)Math.Atan2(fM10, fM11);
				}
				else
				{
					// Gimbal lock: Z is folded into Y.
					float fM00 = 1f - 2f * (y * y + z * z);
					float fM20 = 2f * (x * z - w * y);
					fX = fSinX > 0f ? (float)(Math.PI * 0.5) : (float)(-Math.PI * 0.5);
					fY = (float)Math.Atan2(-fM20, fM00);
					fZ = 0f;
				}
				return new Vector3(WrapDegrees(fX * Mathf.Rad2Deg), WrapDegrees(fY * Mathf.Rad2Deg), WrapDegrees(fZ * Mathf.Rad2Deg));
			}
			set { this = Euler(value); }
		}

		// Brings an angle into 0..360.
		private static float WrapDegrees(float _Angle)
		{
			float fA = _Angle % 360f;
			if (fA < 0f)
				fA += 360f;
			if (fA >= 360f)
				fA -= 360f;
			return fA;
		}

		// Rotation of z degrees around Z, then x around X, then y around Y.
		public static Quaternion Euler(float _X, float _Y, float _Z)
		{
			float fHx = _X * Mathf.Deg2Rad * 0.5f, fHy = _Y * Mathf.Deg2Rad * 0.5f, fHz = _Z * Mathf.Deg2Rad * 0.5f;
			Quaternion qX = new Quaternion((float)Math.Sin(fHx), 0f, 0f, (float)Math.Cos(fHx));
			Quaternion qY = new Quaternion(0f, (float)Math.Sin(fHy), 0f, (float)Math.Cos(fHy));
			Quaternion qZ = new Quaternion(0f, 0f, (float)Math.Sin(fHz), (float)Math.Cos(fHz));
			return qY * qX * qZ;
		}

		public static Quaternion Euler(Vector3 _Euler) { return Euler(_Euler.x, _Euler.y, _Euler.z); }

		// Rotation of angle degrees around axis.
		public static Quaternion AngleAxis(float _Angle, Vector3 _Axis)
		{
			Vector3 vAxis = _Axis.normalized;
			if (vAxis.sqrMagnitude == 0f)
				return identity;
			float fHalf = _Angle * Mathf.Deg2Rad * 0.5f;
			float fSin = (float)Math.Sin(fHalf);
			return new Quaternion(vAxis.x * fSin, vAxis.y * fSin, vAxis.z * fSin, (float)Math.Cos(fHalf));
		}

		// Shortest rotation taking one direction to another.
		public static Quaternion FromToRotation(Vector3 _From, Vector3 _To)
		{
			Vector3 vFrom = _From.normalized;
			Vector3 vTo = _To.normalized;
			if (vFrom.sqrMagnitude == 0f || vTo.sqrMagnitude == 0f)
				return identity;
			float fDot = Vector3.Dot(vFrom, vTo);
			if (fDot >= 1f - kEpsilon)
				return identity;
			if (fDot <= -1f + kEpsilon)
			{
				// Opposite directions: half a turn around any perpendicular axis.
				Vector3 vAxis = Vector3.Cross(Vector3.right, vFrom);
				if (vAxis.sqrMagnitude < 1E-06f)
					vAxis = Vector3.Cross(Vector3.up, vFrom);
				return AngleAxis(180f, vAxis);
			}
			Vector3 vCross = Vector3.Cross(vFrom, vTo);
			return Normalize(new Quaternion(vCross.x, vCross.y, vCross.z, 1f + fDot));
		}

		// Rotation whose forward (Z) axis looks along forward, with Y as close to up as possible.
		public static Quaternion LookRotation(Vector3 _Forward, Vector3 _Up)
		{
			Vector3 vZ = _Forward.normalized;
			// A zero forward gives identity here without any message, whereas Unity also returns
			// identity but logs that the look rotation viewing vector is zero.
			if (vZ.sqrMagnitude == 0f)
				return identity;
			Vector3 vX = Vector3.Cross(_Up, vZ);
			if (vX.sqrMagnitude < 1E-10f)
				return FromToRotation(Vector3.forward, vZ);
			vX.Normalize();
			Vector3 vY = Vector3.Cross(vZ, vX);
			return FromBasis(vX, vY, vZ);
		}

		public static Quaternion LookRotation(Vector3 _Forward) { return LookRotation(_Forward, Vector3.up); }

		// Quaternion of the rotation matrix whose columns are the given axes.
		private static Quaternion FromBasis(Vector3 _X, Vector3 _Y, Vector3 _Z)
		{
			float fM00 = _X.x, fM01 = _Y.x, fM02 = _Z.x;
			float fM10 = _X.y, fM11 = _Y.y, fM12 = _Z.y;
			float fM20 = _X.z, fM21 = _Y.z, fM22 = _Z.z;
			float fTrace = fM00 + fM11 + fM22;
			Quaternion q;
			if (fTrace > 0f)
			{
				float fS = (float)Math.Sqrt(fTrace + 1f) * 2f;
				q = new Quaternion((fM21 - fM12) / fS, (fM02 - fM20) / fS, (fM10 - fM01) / fS, 0.25f * fS);
			}
			else if (fM00 > fM11 && fM00 > fM22)
			{
				float fS = (float)Math.Sqrt(1f + fM00 - fM11 - fM22) * 2f;
				q = new Quaternion(0.25f * fS, (fM01 + fM10) / fS, (fM02 + fM20) / fS, (fM21 - fM12) / fS);
			}
			else if (fM11 > fM22)
			{
				float fS = (float)Math.Sqrt(1f + fM11 - fM00 - fM22) * 2f;
				q = new Quaternion((fM01 + fM10) / fS, 0.25f * fS, (fM12 + fM21) / fS, (fM02 - fM20) / fS);
			}
			else
			{
				float fS = (float)Math.Sqrt(1f + fM22 - fM00 - fM11) * 2f;
				q = new Quaternion((fM02 + fM20) / fS, (fM12 + fM21) / fS, 0.25f * fS, (fM10 - fM01) / fS);
			}
			return Normalize(q);
		}

		public static Quaternion Inverse(Quaternion _Rotation)
		{
			float fNorm = Dot(_Rotation, _Rotation);
			if (fNorm <= 0f)
				return identity;
			return new Quaternion(-_Rotation.x / fNorm, -_Rotation.y / fNorm, -_Rotation.z / fNorm, _Rotation.w / fNorm);
		}

		public static float Dot(Quaternion _A, Quaternion _B) { return _A.x * _B.x + _A.y * _B.y + _A.z * _B.z + _A.w * _B.w; }

		// Angle in degrees between two rotations.
		public static float Angle(Quaternion _A, Quaternion _B)
		{
			float fDot = Math.Min(Math.Abs(Dot(_A, _B)), 1f);
			return fDot > 1f - kEpsilon ? 0f : (float)Math.Acos(fDot) * 2f * Mathf.Rad2Deg;
		}

		private static Quaternion Normalize(Quaternion _Q)
		{
			float fMag = (float)Math.Sqrt(Dot(_Q, _Q));
			if (fMag < Mathf.Epsilon)
				return identity;
			return new Quaternion(_Q.x / fMag, _Q.y / fMag, _Q.z / fMag, _Q.w / fMag);
		}

		// Spherical interpolation along the shortest path, t clamped to 0..1.
		public static Quaternion Slerp(Quaternion _From, Quaternion _To, float _T)
		{
			return SlerpUnclamped(_From, _To, Mathf.Clamp01(_T));
		}

		public static Quaternion SlerpUnclamped(Quaternion _From, Quaternion _To, float _T)
		{
			float fDot = Dot(_From, _To);
			if (fDot < 0f)
			{
				fDot = -fDot;
				_To = new Quaternion(-_To.x, -_To.y, -_To.z, -_To.w);
			}
			float fA, fB;
			if (fDot > 0.9995f)
			{
				// Nearly the same rotation: plain interpolation.
				fA = 1f - _T;
				fB = _T;
			}
			else
			{
				double dTheta = Math.Acos(fDot);
				double dSin = Math.Sin(dTheta);
				fA = (float)(Math.Sin((1.0 - _T) * dTheta) / dSin);
				fB = (float)(Math.Sin(_T * dTheta) / dSin);
			}
			return Normalize(new Quaternion(fA * _From.x + fB * _To.x, fA * _From.y + fB * _To.y, fA * _From.z + fB * _To.z, fA * _From.w + fB * _To.w));
		}

		// Normalised linear interpolation along the shortest path, t clamped to 0..1.
		public static Quaternion Lerp(Quaternion _From, Quaternion _To, float _T)
		{
			_T = Mathf.Clamp01(_T);
			if (Dot(_From, _To) < 0f)
				_To = new Quaternion(-_To.x, -_To.y, -_To.z, -_To.w);
			float fA = 1f - _T;
			return Normalize(new Quaternion(fA * _From.x + _T * _To.x, fA * _From.y + _T * _To.y, fA * _From.z + _T * _To.z, fA * _From.w + _T * _To.w));
		}

		// Applies b first, then a.
		public static Quaternion operator *(Quaternion _A, Quaternion _B)
		{
			return new Quaternion(
				_A.w * _B.x + _A.x * _B.w + _A.y * _B.z - _A.z * _B.y,
				_A.w * _B.y + _A.y * _B.w + _A.z * _B.x - _A.x * _B.z,
				_A.w * _B.z + _A.z * _B.w + _A.x * _B.y - _A.y * _B.x,
				_A.w * _B.w - _A.x * _B.x - _A.y * _B.y - _A.z * _B.z);
		}

		// Rotates a point.
		public static Vector3 operator *(Quaternion _Rotation, Vector3 _Point)
		{
			float fX = _Rotation.x * 2f, fY = _Rotation.y * 2f, fZ = _Rotation.z * 2f;
			float fXX = _Rotation.x * fX, fYY = _Rotation.y * fY, fZZ = _Rotation.z * fZ;
			float fXY = _Rotation.x * fY, fXZ = _Rotation.x * fZ, fYZ = _Rotation.y * fZ;
			float fWX = _Rotation.w * fX, fWY = _Rotation.w * fY, fWZ = _Rotation.w * fZ;
			return new Vector3(
				(1f - (fYY + fZZ)) * _Point.x + (fXY - fWZ) * _Point.y + (fXZ + fWY) * _Point.z,
				(fXY + fWZ) * _Point.x + (1f - (fXX + fZZ)) * _Point.y + (fYZ - fWX) * _Point.z,
				(fXZ - fWY) * _Point.x + (fYZ + fWX) * _Point.y + (1f - (fXX + fYY)) * _Point.z);
		}

		// Equal when the rotations are nearly the same, as Unity 4 does.
		public static bool operator ==(Quaternion _A, Quaternion _B) { return Dot(_A, _B) > 0.999999f; }
		public static bool operator !=(Quaternion _A, Quaternion _B) { return !(_A == _B); }

		public bool Equals(Quaternion _Other) { return x.Equals(_Other.x) && y.Equals(_Other.y) && z.Equals(_Other.z) && w.Equals(_Other.w); }
		public override bool Equals(object _Other) { return _Other is Quaternion && Equals((Quaternion)_Other); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}
	}
}
