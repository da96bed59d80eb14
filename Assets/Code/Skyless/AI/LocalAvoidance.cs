/*
 * Holds avoidance tuning as static fields shared by every instance, plus a per-instance
 * obstruction flag, timer and acceleration modifier, with no behaviour of its own.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.AI
{
    public class LocalAvoidance
    {
        public static float TIMEOUT = 3f;
        public static float ACCEPTABLE_DISTANCE = 200f;
        public static float MIN_DISTANCE = 50;
        public static float MAX_ROT_VEL = 90;

        public bool IsObstructed;
        public float Timer;
        public float AccelMod;

        public LocalAvoidance()
        {
        }
    }
}
