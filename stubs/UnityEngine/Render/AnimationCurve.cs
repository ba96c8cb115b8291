// Stand-in for UnityEngine's Keyframe and AnimationCurve (engine; not the real library).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;

        public Keyframe(float time, float value)
        {
            this.time = time; this.value = value; inTangent = outTangent = 0f;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        readonly List<Keyframe> m_Keys = new List<Keyframe>();

        public Keyframe[] keys { get { return m_Keys.ToArray(); } }

        public int length { get { return m_Keys.Count; } }

        // Inserts in time order with smooth tangents, which are recomputed for its neighbours too;
        // a key already at that time gives -1.
        public int AddKey(float time, float value)
        {
            int i = 0;
            while (i < m_Keys.Count && m_Keys[i].time < time) i++;
            if (i < m_Keys.Count && m_Keys[i].time == time) return -1;
            m_Keys.Insert(i, new Keyframe(time, value));
            for (int k = Math.Max(0, i - 1); k <= Math.Min(m_Keys.Count - 1, i + 1); k++) Smooth(k);
            return i;
        }

        // An end key points at its neighbour; an inner key takes the mean of its two side slopes.
        void Smooth(int k)
        {
            int n = m_Keys.Count;
            if (n < 2) return;
            Keyframe key = m_Keys[k];
            float m;
            if (k == 0) m = Slope(m_Keys[0], m_Keys[1]);
            else if (k == n - 1) m = Slope(m_Keys[n - 2], m_Keys[n - 1]);
            else m = 0.5f * (Slope(m_Keys[k - 1], key) + Slope(key, m_Keys[k + 1]));
            key.inTangent = key.outTangent = m;
            m_Keys[k] = key;
        }

        static float Slope(Keyframe a, Keyframe b)
        {
            float dt = b.time - a.time;
            return dt == 0f ? 0f : (b.value - a.value) / dt;
        }

        // Hermite between the keys around time (straight when the tangents follow the line);
        // before the first key or after the last it holds that key's value.
        public float Evaluate(float time)
        {
            int n = m_Keys.Count;
            if (n == 0) return 0f;
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            if (time >= m_Keys[n - 1].time) return m_Keys[n - 1].value;
            int i = 1;
            while (m_Keys[i].time < time) i++;
            Keyframe a = m_Keys[i - 1], b = m_Keys[i];
            float dt = b.time - a.time;
            float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent
                 + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }
    }
}
