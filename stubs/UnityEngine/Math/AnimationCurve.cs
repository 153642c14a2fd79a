// Stand-in for UnityEngine's AnimationCurve and Keyframe: keys with tangents, evaluated by cubic Hermite interpolation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keyframe here has no weighted tangents, weightedMode or tangent mode, and the curve has no
    /// preWrapMode or postWrapMode. Every span therefore evaluates as unweighted Hermite, and times
    /// outside the keys always clamp.
    /// </summary>
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0; outTangent = 0; }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        readonly List<Keyframe> k = new List<Keyframe>();

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
        {
            float s = t1 != t0 ? (v1 - v0) / (t1 - t0) : 0;
            return new AnimationCurve(new Keyframe(t0, v0, 0, s), new Keyframe(t1, v1, s, 0));
        }
        public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1) =>
            new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));
        public static AnimationCurve Constant(float t0, float t1, float v) =>
            new AnimationCurve(new Keyframe(t0, v), new Keyframe(t1, v));

        public Keyframe[] keys
        {
            get => k.ToArray();
            set { k.Clear(); if (value != null) k.AddRange(value); k.Sort((a, b) => a.time.CompareTo(b.time)); }
        }
        public int length => k.Count;
        public Keyframe this[int i] => k[i];

        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
        public int AddKey(Keyframe key)
        {
            int i = 0;
            while (i < k.Count && k[i].time < key.time) i++;
            if (i < k.Count && k[i].time == key.time) return -1;
            k.Insert(i, key);
            return i;
        }

        // Outside the keys the curve holds the first/last value (Unity's default clamp wrap mode).
        public float Evaluate(float t)
        {
            if (k.Count == 0) return 0;
            if (t <= k[0].time) return k[0].value;
            if (t >= k[k.Count - 1].time) return k[k.Count - 1].value;
            int i = 1;
            while (k[i].time < t) i++;
            Keyframe a = k[i - 1], b = k[i];
            float dt = b.time - a.time;
            if (dt <= 0) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent
                + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }
    }
}
