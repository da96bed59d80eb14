/*
 * Wraps Unity's static Time values behind IUnityTime, so frame, fixed-step and unscaled deltas can
 * be read through an injectable interface.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public class UnityTime : IUnityTime
    {
        public UnityTime()
        {
        }

        public float DeltaTime()
        {
            return Time.deltaTime;
        }

        public float FixedDeltaTime()
        {
            return Time.fixedDeltaTime;
        }

        public float UnscaledDeltaTime()
        {
            return Time.unscaledDeltaTime;
        }
    }
}
