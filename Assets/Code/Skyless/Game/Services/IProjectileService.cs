/*
 * Targeting helpers: find a target Transform on a named layer within range and arc of a
 * projectile, and compute its updated rotation.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface IProjectileService
    {
        Transform ReturnValidTarget(string targetLayerName, float weaponRange, float arc, Transform projectile);
        float GetUpdatedRotation(float arc, Transform projectile, Transform target);
    }
}
