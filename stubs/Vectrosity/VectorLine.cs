// Stand-in for Vectrosity's VectorLine (namespace Vectrosity): a line's points, look and GameObject (with the mesh renderer
// it would draw through); drawing computes nothing and shows nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType { Continuous, Discrete, Points }

    public enum Joins { Fill, Weld, None }

    public class VectorLine
    {
        private static Canvas s_canvas;

        private readonly GameObject _gameObject;
        private readonly List<Vector3> _points;

        public VectorLine(string name, List<Vector3> points, Texture texture, float width) : this(name, points, texture, width, LineType.Discrete, Joins.None) { }

        public VectorLine(string name, List<Vector3> points, Texture texture, float width, LineType lineType, Joins joins)
        {
            _points = points;
            _gameObject = new GameObject(name, typeof(MeshRenderer));
            lineWidth = width;
        }

        // The canvas that 2D lines are drawn on, made when first asked for.
        public static Canvas canvas
        {
            get
            {
                if (s_canvas == null) s_canvas = new GameObject("VectorCanvas").AddComponent<Canvas>();
                return s_canvas;
            }
        }

        public static void SetCamera3D(Camera camera) { }

        public float lineWidth { get; set; }

        public float textureScale { get; set; }

        public Color color { get; set; } = Color.white;

        public int layer
        {
            get { return _gameObject.layer; }
            set { _gameObject.layer = value; }
        }

        public void Draw3D() { }

        public MeshRenderer GetMeshRenderer() { return _gameObject.GetComponent<MeshRenderer>(); }

        public void SetParent(Transform parent, bool worldPositionStays) { _gameObject.transform.SetParent(parent, worldPositionStays); }

        // Fills the line's points with a circle around origin, in the plane facing upVector, as many points as it holds room for.
        public void MakeCircle(Vector3 origin, Vector3 upVector, float radius)
        {
            int count = Mathf.Max(_points.Count, _points.Capacity);
            Quaternion facing = Quaternion.LookRotation(upVector);
            _points.Clear();
            for (int i = 0; i < count; i++)
            {
                float angle = i * 2f * Mathf.PI / count;
                _points.Add(origin + facing * new Vector3(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius, 0f));
            }
        }
    }
}
