/*
 * Moves a float toward a target by at most delta. For example, from 2 to 10 with delta 3 returns
 * 5, and it lands exactly on the target once within reach.
 */
using UnityEngine;

namespace fenladex {
    public class MathExtra
    {
        public static float MoveTowards(float from, float to, float delta)
        {
            float dif = to - from;
            dif = Mathf.Clamp(dif, -delta, delta);
            return from + dif;
        }
    }
}
