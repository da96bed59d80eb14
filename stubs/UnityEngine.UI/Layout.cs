// Stand-in for Unity UI's layout and scrolling components (UnityEngine.UI: layout groups, LayoutElement, AspectRatioFitter,
// LayoutRebuilder, ScrollRect): they hold the settings the game writes; no layout is computed, nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        private RectOffset _padding = new RectOffset();

        public RectOffset padding
        {
            get { return _padding; }
            set { _padding = value; }
        }

        public TextAnchor childAlignment { get; set; }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public bool childControlHeight { get; set; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 spacing { get; set; }

        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
    }

    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        public float minWidth { get; set; } = -1f;

        public float minHeight { get; set; } = -1f;

        public float preferredWidth { get; set; } = -1f;
    }

    [RequireComponent(typeof(RectTransform))]
    public class AspectRatioFitter : UIBehaviour
    {
        public enum AspectMode { None, WidthControlsHeight, HeightControlsWidth, FitInParent, EnvelopeParent }

        public AspectMode aspectMode { get; set; }

        public float aspectRatio { get; set; } = 1f;
    }

    public static class LayoutRebuilder
    {
        // No layout is computed.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        private Vector2 _normalizedPosition = new Vector2(0f, 1f);
        private RectTransform _content;

        // What a prefab's scroll view holds: made as a child named Content when none was set.
        public RectTransform content
        {
            get
            {
                // When no content was set this stub builds a child here on first read, unlike
                // Unity, whose ScrollRect simply returns null until content is assigned.
                if (_content == null)
                {
                    var child = new GameObject("Content", typeof(RectTransform));
                    child.transform.SetParent(transform, false);
                    _content = (RectTransform)child.transform;
                }
                return _content;
            }
            set { _content = value; }
        }

        public RectTransform viewport { get; set; }

        public bool vertical { get; set; } = true;

        public MovementType movementType { get; set; } = MovementType.Elastic;

        // 0 is left/bottom, 1 right/top; the scroll position is held, no content moves.
        public Vector2 normalizedPosition
        {
            get { return _normalizedPosition; }
            set { _normalizedPosition = value; }
        }

        public float horizontalNormalizedPosition
        {
            get { return _normalizedPosition.x; }
            set { _normalizedPosition = new Vector2(value, _normalizedPosition.y); }
        }

        public float verticalNormalizedPosition
        {
            get { return _normalizedPosition.y; }
            set { _normalizedPosition = new Vector2(_normalizedPosition.x, value); }
        }
    }
}
