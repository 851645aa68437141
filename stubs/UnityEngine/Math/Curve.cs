// Stand-in of UnityEngine's math types (AnimationCurve, Keyframe, LayerMask) for running the game without Unity, written from the game's calls.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    // Hermite interpolation between keys, clamped outside the first and last key (Unity's default wrap).
    [System.Serializable]
    public class AnimationCurve
    {
        List<Keyframe> m_listKeys = new List<Keyframe>();

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get { return m_listKeys.ToArray(); }
            set
            {
                m_listKeys = new List<Keyframe>(value ?? new Keyframe[0]);
                m_listKeys.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }
        public int length { get { return m_listKeys.Count; } }

        public float Evaluate(float time)
        {
            int n = m_listKeys.Count;
            if (n == 0) return 0f;
            if (n == 1 || time <= m_listKeys[0].time) return m_listKeys[0].value;
            if (time >= m_listKeys[n - 1].time) return m_listKeys[n - 1].value;
            int i = 1;
            while (m_listKeys[i].time < time) i++;
            Keyframe k0 = m_listKeys[i - 1], k1 = m_listKeys[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
            float t = (time - k0.time) / dt, t2 = t * t, t3 = t2 * t;
            float m0 = k0.outTangent * dt, m1 = k1.inTangent * dt;
            return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * m0 + (-2f * t3 + 3f * t2) * k1.value + (t3 - t2) * m1;
        }
    }

    // Layers are a static name table: Unity's built-in ones, and unknown names get the next free user layer (8..31).
    public struct LayerMask
    {
        static readonly string[] ms_arLayerNames = new string[32];
        static LayerMask()
        {
            ms_arLayerNames[0] = "Default";
            ms_arLayerNames[1] = "TransparentFX";
            ms_arLayerNames[2] = "Ignore Raycast";
            ms_arLayerNames[4] = "Water";
            ms_arLayerNames[5] = "UI";
        }

        int m_iMask;

        public int value { get { return m_iMask; } set { m_iMask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_iMask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_iMask = intVal; return m; }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (ms_arLayerNames)
            {
                for (int i = 0; i < 32; i++) if (ms_arLayerNames[i] == layerName) return i;
                for (int i = 8; i < 32; i++) if (ms_arLayerNames[i] == null) { ms_arLayerNames[i] = layerName; return i; }
            }
            return -1;
        }
        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= 32) return "";
            return ms_arLayerNames[layer] ?? "";
        }
    }
}
