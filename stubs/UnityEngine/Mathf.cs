// Stand-in for the Unity engine (UnityEngine): float maths helpers.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = 3.14159274f;
		public const float Infinity = float.PositiveInfinity;
		public const float NegativeInfinity = float.NegativeInfinity;
		public const float Deg2Rad = 0.0174532924f;
		public const float Rad2Deg = 57.29578f;
		public static readonly float Epsilon = float.Epsilon;

		public static float Abs(float _Value) { return Math.Abs(_Value); }
		public static int Abs(int _Value) { return Math.Abs(_Value); }

		public static float Min(float _A, float _B) { return _A < _B ? _A : _B; }
		public static int Min(int _A, int _B) { return _A < _B ? _A : _B; }
		public static float Max(float _A, float _B) { return _A > _B ? _A : _B; }
		public static int Max(int _A, int _B) { return _A > _B ? _A : _B; }

		// Smallest of the values, or 0 when there are none.
		public static float Min(params float[] _Values)
		{
			// A null array gives 0 here, as an empty one does, in all four params overloads; Unity
			// also returns 0 for an empty array but throws on null.
			if (_Values == null || _Values.Length == 0)
				return 0f;
			float fMin = _Values[0];
			for (int i = 1; i < _Values.Length; i++)
				if (_Values[i] < fMin)
					fMin = _Values[i];
			return fMin;
		}

		public static int Min(params int[] _Values)
		{
			if (_Values == null || _Values.Length == 0)
				return 0;
			int nMin = _Values[0];
			for (int i = 1; i < _Values.Length; i++)
				if (_Values[i] < nMin)
					nMin = _Values[i];
			return nMin;
		}

		// Largest of the values, or 0 when there are none.
		public static float Max(params float[] _Values)
		{
			if (_Values == null || _Values.Length == 0)
				return 0f;
			float fMax = _Values[0];
			for (int i = 1; i < _Values.Length; i++)
				if (_Values[i] > fMax)
					fMax = _Values[i];
			return fMax;
		}

		public static int Max(params int[] _Values)
		{
			if (_Values == null || _Values.Length == 0)
				return 0;
			int nMax = _Values[0];
			for (int i = 1; i < _Values.Length; i++)
				if (_Values[i] > nMax)
					nMax = _Values[i];
			return nMax;
		}

		// Clamps the value.
		public static float Clamp(float _Value, float _Min, float _Max)
		{
			if (_Value < _Min)
				return _Min;
			if (_Value > _Max)
				return _Max;
			return _Value;
		}

		public static int Clamp(int _Value, int _Min, int _Max)
		{
			if (_Value < _Min)
				return _Min;
			if (_Value > _Max)
				return _Max;
			return _Value;
		}

		public static float Clamp01(float _Value) { return Clamp(_Value, 0f, 1f); }

		// Interpolates with t clamped to 0..1.
		public static float Lerp(float _From, float _To, float _T) { return _From + (_To - _From) * Clamp01(_T); }

		// Moves current towards target by at most maxDelta.
		public static float MoveTowards(float _Current, float _Target, float _MaxDelta)
		{
			if (Math.Abs(_Target - _Current) <= _MaxDelta)
				return _Target;
			return _Current + Sign(_Target - _Current) * _MaxDelta;
		}

		public static float Sin(float _F) { return (float)Math.Sin(_F); }
		public static float Cos(float _F) { return (float)Math.Cos(_F); }
		public static float Tan(float _F) { return (float)Math.Tan(_F); }
		public static float Asin(float _F) { return (float)Math.Asin(_F); }
		public static float Acos(float _F) { return (float)Math.Acos(_F); }
		public static float Atan2(float _Y, float _X) { return (float)Math.Atan2(_Y, _X); }
		public static float Sqrt(float _F) { return (float)Math.Sqrt(_F); }
		public static float Pow(float _F, float _P) { return (float)Math.Pow(_F, _P); }
		public static float Log(float _F) { return (float)Math.Log(_F); }
		public static float Log(float _F, float _P) { return (float)Math.Log(_F, _P); }
		public static float Floor(float _F) { return (float)Math.Floor(_F); }
		public static int CeilToInt(float _F) { return (int)Math.Ceiling(_F); }

		// Rounds halves to the even neighbour, as Unity (Math.Round) does.
		public static float Round(float _F) { return (float)Math.Round(_F); }
		public static int RoundToInt(float _F) { return (int)Math.Round(_F); }

		// 1 for zero and positive values, -1 for negative ones.
		public static float Sign(float _F) { return _F >= 0f ? 1f : -1f; }

		// Loops t into 0..length.
		public static float Repeat(float _T, float _Length)
		{
			return Clamp(_T - (float)Math.Floor(_T / _Length) * _Length, 0f, _Length);
		}

		// Moves t back and forth between 0 and length.
		public static float PingPong(float _T, float _Length)
		{
			_T = Repeat(_T, _Length * 2f);
			return _Length - Math.Abs(_T - _Length);
		}

		// True when the two values are equal within a small relative tolerance.
		public static bool Approximately(float _A, float _B)
		{
			return Math.Abs(_B - _A) < Math.Max(1E-06f * Math.Max(Math.Abs(_A), Math.Abs(_B)), Epsilon * 8f);
		}

		public static float SmoothDamp(float _Current, float _Target, ref float _CurrentVelocity, float _SmoothTime)
		{
			return SmoothDamp(_Current, _Target, ref _CurrentVelocity, _SmoothTime, Infinity, Time.deltaTime);
		}

		public static float SmoothDamp(float _Current, float _Target, ref float _CurrentVelocity, float _SmoothTime, float _MaxSpeed)
		{
			return SmoothDamp(_Current, _Target, ref _CurrentVelocity, _SmoothTime, _MaxSpeed, Time.deltaTime);
		}

		// Critically damped spring towards target (Unity's formula), without overshooting it.
		public static float SmoothDamp(float _Current, float _Target, ref float _CurrentVelocity, float _SmoothTime, float _MaxSpeed, float _DeltaTime)
		{
			_SmoothTime = Max(0.0001f, _SmoothTime);
			float fOmega = 2f / _SmoothTime;
			float fX = fOmega * _DeltaTime;
			float fExp = 1f / (1f + fX + 0.48f * fX * fX + 0.235f * fX * fX * fX);
			float fMaxChange = _MaxSpeed * _SmoothTime;
			float fChange = Clamp(_Current - _Target, -fMaxChange, fMaxChange);
			float fOriginalTo = _Target;
			_Target = _Current - fChange;
			float fTemp = (_CurrentVelocity + fOmega * fChange) * _DeltaTime;
			_CurrentVelocity = (_CurrentVelocity - fOmega * fTemp) * fExp;
			float fOutput = _Target + (fChange + fTemp) * fExp;
			if (fOriginalTo - _Current > 0f == fOutput > fOriginalTo)
			{
				fOutput = fOriginalTo;
				_CurrentVelocity = _DeltaTime > 0f ? (fOutput - fOriginalTo) / _DeltaTime : 0f;
			}
			return fOutput;
		}

		// The shortest signed turn from current to target, in -180..180 degrees.
		public static float DeltaAngle(float _Current, float _Target)
		{
			float fDelta = Repeat(_Target - _Current, 360f);
			return fDelta > 180f ? fDelta - 360f : fDelta;
		}

		// SmoothDamp for angles in degrees: takes the shortest way round (Unity's formula).
		public static float SmoothDampAngle(float _Current, float _Target, ref float _CurrentVelocity, float _SmoothTime)
		{
			_Target = _Current + DeltaAngle(_Current, _Target);
			return SmoothDamp(_Current, _Target, ref _CurrentVelocity, _SmoothTime, Infinity, Time.deltaTime);
		}
	}
}
