// Stand-in for UnityEngine's small static services that draw or render nothing here: Gizmos, LayerMask, QualitySettings,
// RenderSettings, ScreenCapture, RectTransformUtility, plus RectOffset and TextAnchor.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void DrawLine(Vector3 from, Vector3 to) { }

        public static void DrawWireSphere(Vector3 center, float radius) { }

        public static void DrawSphere(Vector3 center, float radius) { }

        public static void DrawCube(Vector3 center, Vector3 size) { }

        public static void DrawWireCube(Vector3 center, Vector3 size) { }

        public static void DrawGUITexture(Rect screenRect, Texture texture) { }

        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
    }

    // Unity's built-in layers; other names get the next free user layer (8 up) when first asked for.
    public struct LayerMask
    {
        private static readonly List<string> s_names = new List<string>
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", ""
        };

        /// <summary>
        /// Unity returns -1 for a name not set up in the project's layers, while here a new
        /// non-empty name is added at the next free index until 32 names exist.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            int index = s_names.IndexOf(layerName);
            if (index >= 0) return index;
            if (s_names.Count >= 32) return -1;
            s_names.Add(layerName);
            return s_names.Count - 1;
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < s_names.Count ? s_names[layer] : "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    public static class QualitySettings
    {
        private static int s_level = 2;

        public static string[] names { get { return new[] { "Low", "Medium", "High" }; } }

        public static int masterTextureLimit { get; set; }

        public static int GetQualityLevel() { return s_level; }

        public static void SetQualityLevel(int index) { s_level = index; }
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
    }

    // Nothing is rendered: the screenshot is a black image of the screen's size.
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename)
        {
            var texture = new Texture2D(Screen.width, Screen.height);
            texture.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
            File.WriteAllBytes(filename, texture.EncodeToPNG());
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// This stub always returns true, and with no camera it just copies x and y, while Unity
        /// returns false when the screen ray misses the rectangle's plane.
        /// </summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            return true;
        }
    }

    [System.Serializable]
    public class RectOffset
    {
        public RectOffset() { }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }
}
