/*
 * Pairs an angle with a transform, both stored exactly as passed to the constructor.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Weapons
{
    public class ProjectileTarget
    {
        public float Angle;
        public Transform Trans;

        public ProjectileTarget(float angle, Transform transform)
        {
            Angle = angle;
            Trans = transform;
        }
    }
}
