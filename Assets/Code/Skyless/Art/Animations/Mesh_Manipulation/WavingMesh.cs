/*
 * Sways a mesh sideways by rebuilding its vertex x positions from a snapshot of the original
 * vertices, so offsets never accumulate. Start takes the snapshot and applies one frame of the
 * wave, and Update only recomputes while the object is reported visible.
 */
using UnityEngine;
using Skyless.Assets.Code.Skyless.Art.Animations;

namespace Skyless.Assets.Code.Skyless.Art.Animations.Mesh_Manipulation
{
    [AddComponentMenu("Skyless Animations/Mesh Manipulation/Waving Mesh")]
    [RequireComponent(typeof(MeshFilter))]
    public class WavingMesh : MonoBehaviour
    {

        public float Amplitude = 3;
        public float Speed = 1;
        public float Frequency = 0.2f;
        public bool PinEnd;

        private MeshFilter _mesh;
        private const int VERTEX_WIDTH = 2;
        private Vector3[] BaseHeight;
        private bool shouldAnimate;
        private float _randomOffset;
        private float _time;
        // Use this for initialization
        void Awake()
        {
            _mesh = GetComponent<MeshFilter>();
        }

        void Start()
        {
            BaseHeight = _mesh.mesh.vertices;
            _randomOffset = Random.Range(-10, 11);
            MoveMesh();
        }

        void OnBecameVisible()
        {
            shouldAnimate = true;
        }

        void OnBecameInvisible()
        {
            shouldAnimate = false;
        }

        // Update is called once per frame
        void Update()
        {
            if (shouldAnimate)
            {
                MoveMesh();
            }
        }

        void MoveMesh()
        {
            var mesh = _mesh.mesh;
            var newVertexes = new Vector3[BaseHeight.Length];
            for (var i = 0; i < newVertexes.Length; i++)
            {
                var point = BaseHeight[i];
                var factor = 0f;
                if (PinEnd)
                {
                    // The weight rises from 0 at the first vertex to 1 midway and falls back
                    // toward 0, so both ends stay nearly still; of 10 vertices, vertex 5 gets
                    // sin(π/2) = 1.
                    factor = Mathf.Sin(i / (float)newVertexes.Length * Mathf.PI);
                }
                else
                {
                    // Linear ramp by vertex index: of 10 vertices, vertex 0 stays still and vertex
                    // 5 sways at half amplitude.
                    factor = i / (float)newVertexes.Length;
                }
                float setAmplitude = Amplitude * factor;

                // The phase depends on each base vertex's height, so points at different heights
                // swing at different times; the per-instance random offset shifts the time term.
                var magnitude = Mathf.Sin((_randomOffset + Time.time) * Speed + BaseHeight[i].y * Frequency) * setAmplitude;
                point.x += magnitude;
                newVertexes[i] = point;
            }
            mesh.vertices = newVertexes;
            mesh.RecalculateNormals();
        }
    }
}
