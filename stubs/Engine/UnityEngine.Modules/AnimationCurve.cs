// Stand-in for Unity's AnimationCurve and Keyframe (engine not available here): a curve through its keys, evaluated
// with Hermite interpolation over each key's tangents and held at the first and last key's value outside them.
// As an asset field it is read from JSON as Unity writes it: {"m_Curve": [{"m_Time": 0, "m_Value": 1, ...}]}.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		[SerializeField] float m_Time;
		[SerializeField] float m_Value;
#pragma warning disable 0649 // the tangents come from the asset's JSON only
		[SerializeField] float m_InTangent;
		[SerializeField] float m_OutTangent;
#pragma warning restore 0649

		public float time { get { return m_Time; } set { m_Time = value; } }
		public float value { get { return m_Value; } set { m_Value = value; } }
		/// <summary>
		/// In Unity these tangents are public and settable.
		/// </summary>
		internal float inTangent { get { return m_InTangent; } }
		internal float outTangent { get { return m_OutTangent; } }
	}

	[Serializable]
	public class AnimationCurve
	{
		[SerializeField] Keyframe[] m_Curve = new Keyframe[0];

		/// <summary>
		/// Unity also has AnimationCurve(params Keyframe[]); this stub does not.
		/// </summary>
		public AnimationCurve() { }

		/// <summary>A copy of the keys; set keys are kept in time order.</summary>
		public Keyframe[] keys
		{
			get { return (Keyframe[])m_Curve.Clone(); }
			set
			{
				m_Curve = value != null ? (Keyframe[])value.Clone() : new Keyframe[0];
				Array.Sort(m_Curve, (a, b) => a.time.CompareTo(b.time));
			}
		}

		public float Evaluate(float time)
		{
			Keyframe[] k = m_Curve;
			if (k.Length == 0) return 0f;
			if (time <= k[0].time) return k[0].value;
			if (time >= k[k.Length - 1].time) return k[k.Length - 1].value;
			int i = 0;
			while (time > k[i + 1].time) i++;
			Keyframe a = k[i], b = k[i + 1];
			float dt = b.time - a.time;
			if (dt <= 0f || float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
			float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * a.outTangent * dt
				+ (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * b.inTangent * dt;
		}
	}
}
