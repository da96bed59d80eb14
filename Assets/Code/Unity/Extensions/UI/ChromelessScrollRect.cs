/*
 * Extends ScrollRect with vertical scrolling driven from code: a DOTween animation of the
 * content's anchored y that brings a target to the top of the view, or of the normalized position,
 * plus a test of whether a world point lies in the view.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Unity.Extensions.UI
{
    public class ChromelessScrollRect : ScrollRect
    {
        private RectTransform ViewRect
        {
            // Without a viewport assigned, the scroll rect's own rect serves as the view.
            get { return viewport != null ? viewport : (RectTransform) transform; }
        }

        public bool ItemOnScreen(Vector3 worldPosition)
        {
            var view = ViewRect;
            var local = view.InverseTransformPoint(worldPosition);
            var area = view.rect;
            // Only the single point is tested, edges included; an item whose point lies outside
            // counts as off screen even if part of it shows.
            return local.x >= area.xMin && local.x <= area.xMax && local.y >= area.yMin && local.y <= area.yMax;
        }

        public float TargetAnchoredVerticalPosition(float worldY)
        {
            var view = ViewRect;
            var viewTop = content.parent.InverseTransformPoint(view.TransformPoint(new Vector3(0, view.rect.yMax, 0))).y;
            // Adds the gap between the view's top and the target, both in the content's parent
            // space, to the current offset: at offset 100 with the target 150 below the top, the
            // result is 250.
            var target = content.anchoredPosition.y + (viewTop - content.parent.InverseTransformPoint(new Vector3(0, worldY, 0)).y);
            // The offset stays between 0 and the overflow: content 1000 tall in a view 400 tall
            // allows at most 600.
            var maximum = Mathf.Max(0f, content.rect.height - view.rect.height);
            return Mathf.Clamp(target, 0f, maximum);
        }

        public Tweener TweenToNewAnchoredPosition(float anchoredY, float duration)
        {
            return DOTween.To(() => content.anchoredPosition.y, y => content.anchoredPosition = new Vector2(content.anchoredPosition.x, y), anchoredY, duration);
        }

        public Tweener TweenTo(RectTransform target, float duration)
        {
            if (target == null)
            {
                return null;
            }
            return TweenToNewAnchoredPosition(TargetAnchoredVerticalPosition(target.position.y), duration);
        }

        public Tweener TweenSnapToVertical(float normalizedPosition, float duration)
        {
            // 1 is the top and 0 the bottom, the same scale ScrollToTop uses.
            return DOTween.To(() => verticalNormalizedPosition, v => verticalNormalizedPosition = v, normalizedPosition, duration);
        }

        public void ScrollToTop()
        {
            verticalNormalizedPosition = 1f;
        }
    }
}
