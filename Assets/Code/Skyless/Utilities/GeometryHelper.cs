using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Utilities
{
    public static class GeometryHelper
    {
        /// <summary>
        /// Angle in degrees, anticlockwise from the +x axis, of pos around origin, in [0, 360)
        /// </summary>
        public static float CalculateAngleFromOrigin(Vector2 pos, Vector2 origin)
        {
            Vector2 offset = pos - origin;
            // Atan2 gives (-180, 180]; negatives are moved up, so -90 becomes 270.
            float degrees = Mathf.Atan2(offset.y, offset.x) * Mathf.Rad2Deg;
            if (degrees < 0)
            {
                degrees += 360f;
            }

            return degrees;
        }
    }
}
