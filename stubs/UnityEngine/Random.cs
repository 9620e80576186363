// Stand-in for the Unity engine (UnityEngine): random numbers.
using System;

namespace UnityEngine
{
	public static class Random
	{
		private static readonly object m_Lock = new object();
		private static int m_nSeed = Environment.TickCount;
		private static System.Random m_Rand = new System.Random(m_nSeed);

		// Setting the seed restarts the sequence, so runs can be repeated.
		public static int seed
		{
			get { return m_nSeed; }
			set
			{
				lock (m_Lock)
				{
					m_nSeed = value;
					m_Rand = new System.Random(value);
				}
			}
		}

		// Random float in 0..1, both ends included.
		public static float value
		{
			get
			{
				lock (m_Lock)
					return m_Rand.Next(0, 0x1000001) / (float)0x1000000;
			}
		}

		// Random float in min..max, both ends included.
		public static float Range(float _Min, float _Max) { return _Min + (_Max - _Min) * value; }

		// Random int in min..max-1; min when max is not above min.
		public static int Range(int _Min, int _Max)
		{
			if (_Max <= _Min)
				return _Min;
			lock (m_Lock)
				return m_Rand.Next(_Min, _Max);
		}

		// Random point inside a sphere of radius 1.
		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 v;
				do
					v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				while (v.sqrMagnitude > 1f);
				return v;
			}
		}

		// Random point on the surface of a sphere of radius 1.
		public static Vector3 onUnitSphere
		{
			get
			{
				Vector3 v;
				do
					v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				while (v.sqrMagnitude > 1f || v.sqrMagnitude < 1E-06f);
				return v.normalized;
			}
		}

		// Random point inside a circle of radius 1.
		public static Vector2 insideUnitCircle
		{
			get
			{
				Vector2 v;
				do
					v = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
				while (v.sqrMagnitude > 1f);
				return v;
			}
		}

		// Random uniformly distributed rotation.
		public static Quaternion rotation
		{
			get
			{
				float fU1 = value, fU2 = value * 2f * Mathf.PI, fU3 = value * 2f * Mathf.PI;
				float fA = Mathf.Sqrt(1f - fU1), fB = Mathf.Sqrt(fU1);
				return new Quaternion(fA * Mathf.Sin(fU2), fA * Mathf.Cos(fU2), fB * Mathf.Sin(fU3), fB * Mathf.Cos(fU3));
			}
		}
	}
}
