/*
 * Carries one input reading: the option, its signed value and the frame delta time. It converts to
 * bool so callers can test whether the input is active.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.PlayerInput
{
    public class ControlVelocity
    {
        public ControlOption Option { get; set; }
        public float Velocity { get; set; }
        public float DeltaTime { get; set; }

        public ControlVelocity(ControlOption option, float velocity, float deltaTime)
        {
            Option = option;
            Velocity = velocity;
            DeltaTime = deltaTime;
        }

        /// <summary>
        /// Returns true when Velocity is not approximately zero, so a zero reading from
        /// RewiredPlayerInput.GetInput tests as false.
        /// </summary>
        public static implicit operator bool(ControlVelocity controlVelocity)
        {
            return !Mathf.Approximately(controlVelocity.Velocity, 0);
        }

        /// <summary>
        /// The pair keeps the option and velocity but drops DeltaTime.
        /// </summary>
        public KeyValuePair<ControlOption, float> AsKeyValuePair()
        {
            return new KeyValuePair<ControlOption, float>(Option, Velocity);
        }
    }
}
