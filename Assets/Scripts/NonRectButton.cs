/*
 * A button that reacts only inside the shape of a Collider2D on the same object, not across its
 * whole rectangle.
 */
using UnityEngine;
using UnityEngine.UI;

public class NonRectButton : Button, ICanvasRaycastFilter
{
    private Collider2D myCollider;
    private RectTransform rectTransform;
	
    protected override void Awake()
    {
        myCollider = GetComponent<Collider2D>();
        rectTransform = GetComponent<RectTransform>();
        base.Awake();
    }

    /// <summary>
    /// A point counts only when it projects onto the rectangle's plane and lands inside the
    /// collider. Any other point fails the filter, so the click misses the button.
    /// </summary>
    public bool IsRaycastLocationValid(Vector2 screenPos, Camera eventCamera)
    {
        var worldPoint = new Vector3();
        var isInside = RectTransformUtility.ScreenPointToWorldPointInRectangle(rectTransform, screenPos, eventCamera, out worldPoint);
        if (isInside)
        {
            isInside = myCollider.OverlapPoint(worldPoint);
        }
        return isInside;
    }
}
