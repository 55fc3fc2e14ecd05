// Stand-in for the engine (UnityEngine): AnimationCurve and Keyframe. Evaluate interpolates between
// the keys with cubic Hermite segments on the keys' tangents (an infinite tangent holds the value,
// as a stepped key does) and clamps outside the first and last key.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        private List<Keyframe> keyList = new List<Keyframe>();

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get { return keyList.ToArray(); }
            set { keyList = (value ?? new Keyframe[0]).OrderBy(k => k.time).ToList(); }
        }

        public int length { get { return keyList.Count; } }
        public Keyframe this[int index] { get { return keyList[index]; } }

        public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }

        public int AddKey(Keyframe key)
        {
            if (keyList.Any(k => k.time == key.time)) return -1;
            int i = keyList.FindIndex(k => k.time > key.time);
            if (i < 0) i = keyList.Count;
            keyList.Insert(i, key);
            return i;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float slope = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        public float Evaluate(float time)
        {
            int n = keyList.Count;
            if (n == 0) return 0f;
            if (n == 1 || time <= keyList[0].time) return keyList[0].value;
            if (time >= keyList[n - 1].time) return keyList[n - 1].value;
            int i = 0;
            while (time >= keyList[i + 1].time) i++;
            Keyframe a = keyList[i], b = keyList[i + 1];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float s = (time - a.time) / dt;
            float s2 = s * s, s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
        }
    }
}
