/*
 * Each frame, moves this object to the point on a capsule collider's central segment that lies
 * closest to the player, so a sound source slides along an elongated shape. The segment's end
 * points are computed once in Start, in world space, so they do not follow later movement of the
 * collider.
 */
using Skyless.Assets.Code.Skyless.Game.Services;
using UnityEngine;
using Zenject;

// ReSharper disable once CheckNamespace

public class CapsuleSoundSourceFollower : MonoBehaviour
{
    public CapsuleCollider2D CapsuleCollider;
    private Vector3 _point1, _point2;
    
    [Inject] private ILocomotiveService _locomotiveService;

    private void Start()
    {
        if (CapsuleCollider == null)
            CapsuleCollider = GetComponentInParent<CapsuleCollider2D>();

        // Get the point's 2D position relative to the center of the Collider, using whatever the offset is
        var distancecollider = CapsuleCollider.size.x / 2f - CapsuleCollider.size.y / 2;
        // Half the width minus half the height is the distance from the centre to each end-cap
        // centre. Example: size (10, 2) puts the points at offset ±4 along x.
        _point1 = CapsuleCollider.transform.TransformPoint(CapsuleCollider.offset - new Vector2(distancecollider, 0));
        _point2 = CapsuleCollider.transform.TransformPoint(CapsuleCollider.offset + new Vector2(distancecollider, 0));
    }

    private void Update()
    {
        transform.position = ClosestPointOnLine(_point1, _point2,_locomotiveService.PlayerTransform.position);
    }

    /// <summary>
    /// Projects the point onto the segment and clamps it to the ends. Example: A (0,0), B (4,0) and
    /// P (1,3) give (1,0), while P (-2,1) gives A. If A equals B, the direction is zero, so A is
    /// returned.
    /// </summary>
    private Vector3 ClosestPointOnLine(Vector3 vA, Vector3 vB, Vector3 vPoint)
    {
        var vVector1 = vPoint - vA;
        var vVector2 = (vB - vA).normalized;
        var d = Vector3.Distance(vA, vB);
        var t = Vector3.Dot(vVector2, vVector1);
        if (t <= 0)
            return vA;

        if (t >= d)
            return vB;

        var vVector3 = vVector2 * t;

        var vClosestPoint = vA + vVector3;

        return vClosestPoint;
    }
}
