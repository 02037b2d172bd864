using UnityEngine;

namespace Common.Utils
{
    public enum EaseType
    {
        OutBack
    }

    public static class Easing
    {
        /// <summary>
        /// Eases from one value to another; t runs from 0 to 1 and is clamped to that range.
        /// OutBack overshoots the target a little before it settles.
        /// </summary>
        public static float Ease(EaseType type, float from, float to, float t)
        {
            const float overshoot = 1.70158f;
            float s = Mathf.Clamp01(t) - 1f;
            float factor = 1f + (overshoot + 1f) * s * s * s + overshoot * s * s;
            return from + (to - from) * factor;
        }
    }
}
