namespace Skyless.Assets.Code.Skyless.Game.Services
{
    using UnityEngine;
    using System.Collections.Generic;
    using System.Linq;
    public class ProjectileService : IProjectileService
    {
        private bool Once = false;
        public ProjectileService()
        {

        }

        /// <summary>
        /// Returns the in-range target closest to straight ahead, or null when arc is zero or
        /// negative or when nothing qualifies.
        /// </summary>
        public Transform ReturnValidTarget(string targetLayerName, float weaponRange, float arc, Transform projectile)
        {
            if (arc <= 0)
                return null;

            // NameToLayer gives a layer index. Shifting 1 by it turns that into the single-bit
            // mask OverlapCircleAll expects.
            int layerMask = LayerMask.NameToLayer(targetLayerName);
            layerMask = 1 << layerMask;

            var hitColliders = Physics2D.OverlapCircleAll(projectile.position, weaponRange, layerMask);


            //Get the actor with the highest dot product. Basically we want the target most in front of the arc
            Dictionary<float, Transform> possibleTargets = new();

            if (hitColliders.Length > 0)
            {
                for (int i = 0; i < hitColliders.Length; i++)
                {
                    var normalizedDir = (hitColliders[i].transform.position - projectile.position).normalized;
                    var dotProduct = Vector3.Dot(normalizedDir, projectile.up);

                    // Minimum dot product for a target to count as inside the arc. Arc 45 gives
                    // 0.5 (about 60 degrees off up), 90 gives 0 (the front half), and 180 gives -1
                    // (everything but dead behind).
                    float checkValue = 1 - (arc / 90);

                    if (dotProduct > checkValue)
                    {
                        // Aim at the collider's ActorCentrePoint when it has one, otherwise at the
                        // collider's own transform.
                        var parentComponent = hitColliders[i].GetComponentInChildren<ActorCentrePoint>();

                        var transform = hitColliders[i].transform;

                        if (parentComponent != null)
                        {
                            transform = parentComponent.transform;
                        }

                        // Keyed by dot product, so two colliders at exactly the same angle leave
                        // only the later one.
                        possibleTargets[dotProduct] = transform;
                    }
                }

                if (possibleTargets.Count > 0)
                {
                    var highestValue = possibleTargets.Keys.Max();

                    return (possibleTargets[highestValue]);
                }
            }


            return null;
        }

        public float GetUpdatedRotation(float arc, Transform projectile, Transform target)
        {
            var targetPosition = GetMaximumArcPosition(Vector3.Distance(projectile.position, target.position), arc, projectile, target);

            var rotationValue = GetDesiredRotation(targetPosition, projectile);

            return rotationValue;
        }

        private float GetDesiredRotation(Vector3 targetPosition, Transform projectile)
        {
            //I have bungled this enough to leave in the comments:
            //The .up vector should be what is facing the target. Easy.
            //The rotation, however, is in terms of degrees from x or y axis. 
            //Difference is that x axis is at 0 degrees, there, therefore diving sprite into 4 sections: 0 - 90 top right, 90 - 180 bottom right, 180 - 270 bottom left, 270 - 360 top left.
            //For this to be viable and give us a sliding scale difference, we want top left to be from -180 - 0 degrees instead. 
            //This is so we can check the target's direction relative to the projectile (ie, is the target to the left or right of the projectile?) without the need for changing up vectors.
            //Suddenly, our degree conversion is easier - just take away standard 90 if its above 180, otherwise, take away 90 as normal and that's our answer. 

            var offset = targetPosition - projectile.position;
            // Atan2 measures from +x. After subtracting 90 the result is degrees from up, wrapped
            // into 0..360: a target straight up gives 0, one to the left gives 90, and one to the
            // right gives 270.
            float rotationZ = Mathf.Atan2(offset.y, offset.x) * Mathf.Rad2Deg;
            rotationZ -= 90; //Take away from the total the 90 degrees that the sprite is rotated by

            if (rotationZ < 0)
            {
                rotationZ = 360 + rotationZ;
            }
                
            return rotationZ;
        }

        private float GetTargetsAngleFromProjectile(Transform target, Transform projectile)
        {
            Vector3 forwardDirection = target.position - projectile.position;
            float currentAngle = Vector3.Angle(forwardDirection, projectile.up);

            return currentAngle;
        }

        public Vector3 GetMaximumArcPosition(float targetDistance, float maximumArc, Transform projectile, Transform target)
        {
            // A point as far ahead along up as the target is away, then moved toward the target by
            // maximumArc percent. 25 goes a quarter of the way, 100 lands on the target, and 0
            // stays straight ahead. z is dropped to 0.
            var projectedPosition = projectile.transform.position + (projectile.transform.up * targetDistance);

            float dirMultiplier = maximumArc / 100;

            var targetWithMaximumArcDirection = (target.position - projectedPosition) * dirMultiplier;


            var newArcPosition = new Vector3(projectedPosition.x + targetWithMaximumArcDirection.x, projectedPosition.y + targetWithMaximumArcDirection.y);

            return newArcPosition;
        }

    }
}
