// Stand-in for the Unity engine (UnityEngine): keyframed curves.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		private float m_fTime;
		private float m_fValue;
		private float m_fInTangent;
		private float m_fOutTangent;
		private int m_nTangentMode;

		public Keyframe(float _Time, float _Value)
		{
			m_fTime = _Time;
			m_fValue = _Value;
			m_fInTangent = 0f;
			m_fOutTangent = 0f;
			m_nTangentMode = 0;
		}

		public Keyframe(float _Time, float _Value, float _InTangent, float _OutTangent)
		{
			m_fTime = _Time;
			m_fValue = _Value;
			m_fInTangent = _InTangent;
			m_fOutTangent = _OutTangent;
			m_nTangentMode = 0;
		}

		public float time { get { return m_fTime; } set { m_fTime = value; } }
		public float value { get { return m_fValue; } set { m_fValue = value; } }
		public float inTangent { get { return m_fInTangent; } set { m_fInTangent = value; } }
		public float outTangent { get { return m_fOutTangent; } set { m_fOutTangent = value; } }
		public int tangentMode { get { return m_nTangentMode; } set { m_nTangentMode = value; } }
	}

	/// <summary>
	/// It lacks the AddKey, MoveKey, RemoveKey, preWrapMode and postWrapMode that Unity's
	/// AnimationCurve has, so the value outside the keys is always held at the first or last key.
	/// </summary>
	[Serializable]
	public class AnimationCurve
	{
		// Keys sorted by time.
		private List<Keyframe> m_vKeys = new List<Keyframe>();

		public AnimationCurve() { }

		public AnimationCurve(params Keyframe[] _Keys) { keys = _Keys; }

		// A copy of the keys; setting it replaces them (sorted by time).
		public Keyframe[] keys
		{
			get { return m_vKeys.ToArray(); }
			set
			{
				m_vKeys = value == null ? new List<Keyframe>() : new List<Keyframe>(value);
				SortKeys();
			}
		}

		public int length { get { return m_vKeys.Count; } }

		public Keyframe this[int _Index] { get { return m_vKeys[_Index]; } }

		private void SortKeys()
		{
			// Stable sort by time.
			List<Keyframe> vSorted = new List<Keyframe>(m_vKeys);
			int[] aOrder = new int[vSorted.Count];
			for (int i = 0; i < aOrder.Length; i++)
				aOrder[i] = i;
			Array.Sort(aOrder, (_A, _B) =>
			{
				int nCmp = vSorted[_A].time.CompareTo(vSorted[_B].time);
				return nCmp != 0 ? nCmp : _A.CompareTo(_B);
			});
			m_vKeys = new List<Keyframe>(aOrder.Length);
			foreach (int i in aOrder)
				m_vKeys.Add(vSorted[i]);
		}

		// Gives a key the slope through its neighbours.
		private void SmoothKeyTangents(int _Index)
		{
			Keyframe kKey = m_vKeys[_Index];
			float fSlope = 0f;
			bool bPrev = _Index > 0, bNext = _Index < m_vKeys.Count - 1;
			if (bPrev && bNext)
			{
				Keyframe kPrev = m_vKeys[_Index - 1], kNext = m_vKeys[_Index + 1];
				float fS1 = (kKey.value - kPrev.value) / (kKey.time - kPrev.time);
				float fS2 = (kNext.value - kKey.value) / (kNext.time - kKey.time);
				fSlope = (fS1 + fS2) * 0.5f;
			}
			else if (bPrev)
			{
				Keyframe kPrev = m_vKeys[_Index - 1];
				fSlope = (kKey.value - kPrev.value) / (kKey.time - kPrev.time);
			}
			else if (bNext)
			{
				Keyframe kNext = m_vKeys[_Index + 1];
				fSlope = (kNext.value - kKey.value) / (kNext.time - kKey.time);
			}
			kKey.inTangent = fSlope;
			kKey.outTangent = fSlope;
			m_vKeys[_Index] = kKey;
		}

		// Value at the given time: Hermite between keys, held at the first and last key outside them.
		public float Evaluate(float _Time)
		{
			int nCount = m_vKeys.Count;
			if (nCount == 0)
				return 0f;
			if (nCount == 1 || _Time <= m_vKeys[0].time)
				return m_vKeys[0].value;
			if (_Time >= m_vKeys[nCount - 1].time)
				return m_vKeys[nCount - 1].value;
			int nRight = 1;
			while (nRight < nCount - 1 && m_vKeys[nRight].time < _Time)
				nRight++;
			Keyframe kA = m_vKeys[nRight - 1];
			Keyframe kB = m_vKeys[nRight];
			float fDx = kB.time - kA.time;
			if (fDx <= 0f)
				return kB.value;
			// A stepped (infinite) tangent holds the left value.
			if (float.IsInfinity(kA.outTangent) || float.IsInfinity(kB.inTangent))
				return kA.value;
			float fT = (_Time - kA.time) / fDx;
			float fM0 = kA.outTangent * fDx;
			float fM1 = kB.inTangent * fDx;
			float fT2 = fT * fT;
			float fT3 = fT2 * fT;
			float fH00 = 2f * fT3 - 3f * fT2 + 1f;
			float fH10 = fT3 - 2f * fT2 + fT;
			float fH01 = -2f * fT3 + 3f * fT2;
			float fH11 = fT3 - fT2;
			return fH00 * kA.value + fH10 * fM0 + fH01 * kB.value + fH11 * fM1;
		}

		// Straight line from (t0, v0) to (t1, v1).
		public static AnimationCurve Linear(float _TimeStart, float _ValueStart, float _TimeEnd, float _ValueEnd)
		{
			// With equal start and end times this divides by zero (infinite, or NaN when the
			// values also match), while Unity's Linear returns a one-key curve at the start in
			// that case.
			float fSlope = (_ValueEnd - _ValueStart) / (_TimeEnd - _TimeStart);
			return new AnimationCurve(new Keyframe(_TimeStart, _ValueStart, 0f, fSlope), new Keyframe(_TimeEnd, _ValueEnd, fSlope, 0f));
		}

	}
}
