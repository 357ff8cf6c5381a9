// Stand-in for the Unity engine: AnimationCurve and Keyframe (maths written from the game's calls).
using System;

namespace UnityEngine
{
    // One key of a curve: a value at a time, with the slopes (value per unit time) coming in and going out.
    public struct Keyframe
    {
        float keyTime;
        float keyValue;
        float keyInTangent;
        float keyOutTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            keyTime = time;
            keyValue = value;
            keyInTangent = inTangent;
            keyOutTangent = outTangent;
        }

        public float time { get { return keyTime; } set { keyTime = value; } }
        public float value { get { return keyValue; } set { keyValue = value; } }
        public float inTangent { get { return keyInTangent; } set { keyInTangent = value; } }
        public float outTangent { get { return keyOutTangent; } set { keyOutTangent = value; } }
    }

    // Piecewise cubic Hermite curve through its keys; held at the first and last key's value outside them.
    public class AnimationCurve
    {
        Keyframe[] curveKeys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public AnimationCurve() : this(new Keyframe[0]) { }

        public Keyframe[] keys
        {
            get { return (Keyframe[])curveKeys.Clone(); }
            set
            {
                curveKeys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(curveKeys, (a, b) => a.time.CompareTo(b.time));
            }
        }

        public int length { get { return curveKeys.Length; } }

        public float Evaluate(float time)
        {
            int count = curveKeys.Length;
            if (count == 0) return 0f;
            if (time <= curveKeys[0].time) return curveKeys[0].value;
            if (time >= curveKeys[count - 1].time) return curveKeys[count - 1].value;

            int i = 0;
            while (time >= curveKeys[i + 1].time) i++;
            Keyframe k0 = curveKeys[i];
            Keyframe k1 = curveKeys[i + 1];

            float span = k1.time - k0.time;
            if (span <= 0f) return k1.value;

            // An infinite tangent makes the segment a step: hold the left key's value.
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;

            float s = (time - k0.time) / span;
            float s2 = s * s;
            float s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * span * k0.outTangent + h01 * k1.value + h11 * span * k1.inTangent;
        }
    }
}
