/*
 * Draws editor gizmo outlines as straight line pieces in the xy plane at a transform's position: a
 * full circle, or a ring segment bounded by two arcs joined by two radial edges. Both use a
 * resolution of 64 steps for a whole turn.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Utilities
{
    public static class GizmoHelper
    {
        private const int CircleSteps = 64;

        public static void DrawCircleGizmo(Transform centre, float radius, Color colour)
        {
            Gizmos.color = colour;
            Vector3 previous = centre.position + new Vector3(radius, 0f);
            for (int i = 1; i <= CircleSteps; i++)
            {
                // Step i lies at i/64 of a turn, so the last step, at 2π, closes the circle at the
                // starting point; the transform's rotation is not used.
                float rad = i * 2f * Mathf.PI / CircleSteps;
                Vector3 next = centre.position + new Vector3(Mathf.Cos(rad), Mathf.Sin(rad)) * radius;
                Gizmos.DrawLine(previous, next);
                previous = next;
            }
        }

        /// <summary>
        /// Outlines a ring segment between two radii, arc degrees wide, centred on the transform's up direction
        /// </summary>
        public static void DrawSegmentGizmo(Transform centre, float innerRadius, float outerRadius, float arc)
        {
            // Centres the arc on 90° plus the transform's z rotation: with z at 0 and an arc of 90
            // it runs from 45° to 135°.
            float startDegrees = 90f + centre.eulerAngles.z - arc / 2f;
            // About 64 steps per full turn, at least one: an arc of 90 gives ceil(16) = 16 steps
            // of 5.625° each.
            int steps = Mathf.Max(1, (int)Mathf.Ceil(arc / 360f * CircleSteps));
            for (int i = 0; i < steps; i++)
            {
                float from = (startDegrees + arc * i / steps) * Mathf.Deg2Rad;
                float to = (startDegrees + arc * (i + 1) / steps) * Mathf.Deg2Rad;
                Gizmos.DrawLine(PointAt(centre, innerRadius, from), PointAt(centre, innerRadius, to));
                Gizmos.DrawLine(PointAt(centre, outerRadius, from), PointAt(centre, outerRadius, to));
            }

            float start = startDegrees * Mathf.Deg2Rad;
            float end = (startDegrees + arc) * Mathf.Deg2Rad;
            Gizmos.DrawLine(PointAt(centre, innerRadius, start), PointAt(centre, outerRadius, start));
            Gizmos.DrawLine(PointAt(centre, innerRadius, end), PointAt(centre, outerRadius, end));
        }

        private static Vector3 PointAt(Transform centre, float radius, float radians)
        {
            return centre.position + new Vector3(Mathf.Cos(radians), Mathf.Sin(radians)) * radius;
        }
    }
}
