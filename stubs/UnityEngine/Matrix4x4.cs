// Stand-in for the Unity engine (UnityEngine): 4x4 transform matrices.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Matrix4x4 : IEquatable<Matrix4x4>
	{
		// Fields are named m<row><column>.
		public float m00, m10, m20, m30;
		public float m01, m11, m21, m31;
		public float m02, m12, m22, m32;
		public float m03, m13, m23, m33;

		public static Matrix4x4 zero { get { return new Matrix4x4(); } }

		public static Matrix4x4 identity
		{
			get
			{
				Matrix4x4 m = new Matrix4x4();
				m.m00 = 1f; m.m11 = 1f; m.m22 = 1f; m.m33 = 1f;
				return m;
			}
		}

		// Element by row and column.
		public float this[int _Row, int _Column]
		{
			get { return this[_Row + _Column * 4]; }
			set { this[_Row + _Column * 4] = value; }
		}

		// Element by index in column-major order, as Unity does.
		public float this[int _Index]
		{
			get
			{
				switch (_Index)
				{
					case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
					case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
					case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
					case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
			set
			{
				switch (_Index)
				{
					case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
					case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
					case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
					case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
		}

		// Translation, then rotation, then scale applied to a point (scale first).
		public static Matrix4x4 TRS(Vector3 _Pos, Quaternion _Q, Vector3 _S)
		{
			Vector3 vX = _Q * new Vector3(_S.x, 0f, 0f);
			Vector3 vY = _Q * new Vector3(0f, _S.y, 0f);
			Vector3 vZ = _Q * new Vector3(0f, 0f, _S.z);
			Matrix4x4 m = new Matrix4x4();
			m.m00 = vX.x; m.m10 = vX.y; m.m20 = vX.z;
			m.m01 = vY.x; m.m11 = vY.y; m.m21 = vY.z;
			m.m02 = vZ.x; m.m12 = vZ.y; m.m22 = vZ.z;
			m.m03 = _Pos.x; m.m13 = _Pos.y; m.m23 = _Pos.z;
			m.m33 = 1f;
			return m;
		}

		public static Matrix4x4 Scale(Vector3 _S)
		{
			Matrix4x4 m = new Matrix4x4();
			m.m00 = _S.x; m.m11 = _S.y; m.m22 = _S.z; m.m33 = 1f;
			return m;
		}

		public Matrix4x4 transpose
		{
			get
			{
				Matrix4x4 m = new Matrix4x4();
				for (int r = 0; r < 4; r++)
					for (int c = 0; c < 4; c++)
						m[r, c] = this[c, r];
				return m;
			}
		}

		public bool isIdentity { get { return this == identity; } }

		// Inverse by Gauss-Jordan elimination; a singular matrix gives zero.
		public Matrix4x4 inverse
		{
			get
			{
				double[,] aA = new double[4, 8];
				for (int r = 0; r < 4; r++)
				{
					for (int c = 0; c < 4; c++)
						aA[r, c] = this[r, c];
					aA[r, 4 + r] = 1.0;
				}
				for (int c = 0; c < 4; c++)
				{
					int nPivot = c;
					for (int r = c + 1; r < 4; r++)
						if (Math.Abs(aA[r, c]) > Math.Abs(aA[nPivot, c]))
							nPivot = r;
					if (Math.Abs(aA[nPivot, c]) < 1e-12)
						return zero;
					if (nPivot != c)
						for (int k = 0; k < 8; k++)
						{
							double dTmp = aA[c, k];
							aA[c, k] = aA[nPivot, k];
							aA[nPivot, k] = dTmp;
						}
					double dDiv = aA[c, c];
					for (int k = 0; k < 8; k++)
						aA[c, k] /= dDiv;
					for (int r = 0; r < 4; r++)
					{
						if (r == c || aA[r, c] == 0.0)
							continue;
						double dF = aA[r, c];
						for (int k = 0; k < 8; k++)
							aA[r, k] -= dF * aA[c, k];
					}
				}
				Matrix4x4 m = new Matrix4x4();
				for (int r = 0; r < 4; r++)
					for (int c = 0; c < 4; c++)
						m[r, c] = (float)aA[r, 4 + c];
				return m;
			}
		}

		public static Matrix4x4 Inverse(Matrix4x4 _M) { return _M.inverse; }

		public static Matrix4x4 operator *(Matrix4x4 _A, Matrix4x4 _B)
		{
			Matrix4x4 m = new Matrix4x4();
			for (int r = 0; r < 4; r++)
				for (int c = 0; c < 4; c++)
					m[r, c] = _A[r, 0] * _B[0, c] + _A[r, 1] * _B[1, c] + _A[r, 2] * _B[2, c] + _A[r, 3] * _B[3, c];
			return m;
		}

		// Transforms a point, with the projective divide.
		public Vector3 MultiplyPoint(Vector3 _V)
		{
			Vector3 vRes = MultiplyPoint3x4(_V);
			float fW = m30 * _V.x + m31 * _V.y + m32 * _V.z + m33;
			fW = 1f / fW;
			return vRes * fW;
		}

		// Transforms a point by the affine part only.
		public Vector3 MultiplyPoint3x4(Vector3 _V)
		{
			return new Vector3(
				m00 * _V.x + m01 * _V.y + m02 * _V.z + m03,
				m10 * _V.x + m11 * _V.y + m12 * _V.z + m13,
				m20 * _V.x + m21 * _V.y + m22 * _V.z + m23);
		}

		// Transforms a direction (no translation).
		public Vector3 MultiplyVector(Vector3 _V)
		{
			return new Vector3(
				m00 * _V.x + m01 * _V.y + m02 * _V.z,
				m10 * _V.x + m11 * _V.y + m12 * _V.z,
				m20 * _V.x + m21 * _V.y + m22 * _V.z);
		}

		public static bool operator ==(Matrix4x4 _A, Matrix4x4 _B) { return _A.Equals(_B); }
		public static bool operator !=(Matrix4x4 _A, Matrix4x4 _B) { return !_A.Equals(_B); }

		public bool Equals(Matrix4x4 _Other)
		{
			for (int i = 0; i < 16; i++)
				if (!this[i].Equals(_Other[i]))
					return false;
			return true;
		}

		public override bool Equals(object _Other) { return _Other is Matrix4x4 && Equals((Matrix4x4)_Other); }

		public override int GetHashCode()
		{
			int nHash = 17;
			for (int i = 0; i < 16; i++)
				nHash = nHash * 31 + this[i].GetHashCode();
			return nHash;
		}

		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for (int r = 0; r < 4; r++)
				sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0:F5}\t{1:F5}\t{2:F5}\t{3:F5}\n", this[r, 0], this[r, 1], this[r, 2], this[r, 3]);
			return sb.ToString();
		}
	}
}
