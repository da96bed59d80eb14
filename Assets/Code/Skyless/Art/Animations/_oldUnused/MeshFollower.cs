using System.Collections.Generic;
using System.Linq;
using ModestTree;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Art.Animations._oldUnused
{
    /// <summary>
    /// Runs in the editor too: in edit mode Update lays the shared mesh out as a straight strip,
    /// and in play mode it is driven by the spawned child transforms.
    /// </summary>
    [ExecuteInEditMode]
    public class MeshFollower : MonoBehaviour
    {
        private Transform[] _children;
        private Transform _root;

        // Definition for the amplitude of the sine wave
        public float Amplitude = 8;

        public float WaveLength = .5f;
        public float Frequency = 1.5f;
        private float sineWaveTimer;
        public float Length;
        public float Width;
        public float followSpeed;

        public MeshFilter Mesh;

        public bool PinEnd;

        /// <summary>
        /// Each row of the mesh is two vertices, one per edge, so a 10-vertex mesh gives 5 rows and
        /// 5 children. With an odd vertex count, integer division drops the leftover vertex.
        /// </summary>
        private const int VERTEX_WIDTH = 2;

        private void Start()
        {
            // Children are only spawned in play mode, so editing the scene never creates
            // GameObjects.
            if (!Application.isPlaying)
            {
                return;
            }

            _root = GetComponent<Transform>();

            _children = new Transform[Mesh.sharedMesh.vertexCount / VERTEX_WIDTH];

            for (int i = 0; i < Mesh.sharedMesh.vertexCount / VERTEX_WIDTH; i++)
            {
                _children[i] = new GameObject(name + "_child-" + i).transform;
                _children[i].SetParent(Mesh.transform);
                // Children start in a vertical column spaced Length apart, so child 3 sits 3 *
                // Length below the root.
                _children[i].position = _root.position - (new Vector3(0, Length) * i);
            }

            // The int overload excludes its maximum, so this is a whole number from 1 to 10. It
            // scales every lerp factor, so separate instances follow at different speeds.
            _randomOffset = Random.Range(1, 11);
        }

        // Update is called once per frame
        void Update()
        {
            if (Application.isPlaying)
            {
                IncrementMesh();
            }
            else
            {
                EditorMeshUpdate();
            }
        }

        void EditorMeshUpdate()
        {
            var mesh = Mesh.sharedMesh;
            var trans = transform;

            var MeshVertices = new List<Vector3>();
            for (int i = 0; i < Mesh.sharedMesh.vertexCount / VERTEX_WIDTH; i++)
            {
                MeshVertices.Add(trans.position - (new Vector3(0, Length) * i) + new Vector3(Width, 0));
                MeshVertices.Add(trans.position - (new Vector3(0, Length) * i) + new Vector3(-Width, 0));
            }

            // Reversing puts the last row first and each pair in (-Width, +Width) order. MoveMesh
            // uses the same ordering, so both modes write the vertices in the same layout.
            mesh.vertices = MeshVertices.Reversed().ToArray();
            mesh.RecalculateNormals();
        }

        private float _randomOffset;

        void IncrementMesh()
        {

            // Increase the definie interval of time by Frequency
            sineWaveTimer += Time.deltaTime * Frequency;

            // While sineWaveTimer is greater than a full 360 rotation (6.2 radians) substract from it
            while (sineWaveTimer > 2 * Mathf.PI)
            {
                // Wrapping keeps the timer within one period, so float precision does not drift
                // during long sessions. The sine value does not change.
                sineWaveTimer -= 2 * Mathf.PI;
            }

            // Iterate over the childrens array
            for (int i = 0; i < _children.Length; i++)
            {
                // Assign our transform instance var to relevant controlled gameobject
                Transform transform = _children[i];

                // The child-0 weight is always 0, so the first link never swings.
                float multi = 0;
                if (PinEnd)
                {
                    // For 4 children this gives weights 0, 0.71, 1, 0.71: the middle swings most
                    // and the tail settles back toward rest. Without PinEnd the weights are 0,
                    // 0.25, 0.5, 0.75.
                    multi = Mathf.Sin((float)i / _children.Length * Mathf.PI);
                }
                else
                {
                    multi = ((float)i / _children.Length);
                }


                // Declare a unhe sine component that take the timer span for all the sine waves in a given mapping of frequency and wavelength
                // and multiplies the factor we want to shake by amplitude (degree of deflection in amplitude)
                float sine = Mathf.Sin(sineWaveTimer - (i * WaveLength)) * Amplitude * multi;

                // Anchor the parent transform of whatever index the for iterator is on to _root for the root var and index-1 for everything after tha root object
                Transform parentTransform = i == 0 ? _root : _children[i - 1];

                // Recalculate the new angle for whichever transform parent we are in reference to via Lerp and apply it as Euler angles offset on the Z axis of the rotation
                transform.eulerAngles = Vector3.Lerp(parentTransform.eulerAngles, parentTransform.eulerAngles + new Vector3(0, 0, sine), _randomOffset * (Time.deltaTime * followSpeed));


                Vector3 newPos;
                // The first two children aim one unit below their parent instead of Length below
                // it.
                if (i < 2)
                {
                    newPos = Vector3.Lerp(transform.position, parentTransform.position - parentTransform.up + (parentTransform.right * sine), _randomOffset * (Time.deltaTime * followSpeed));
                }
                else
                {
                    // This creates a new Vector3 position to destincate where the currently referenced game object position should tend towards
                    newPos = Vector3.Lerp(transform.position, parentTransform.position - parentTransform.up * Length + (parentTransform.right * sine), _randomOffset * (Time.deltaTime * followSpeed));
                }

                // The clamp keeps each child within Length of its parent, so the chain cannot
                // stretch however far the lerp target lies.
                Vector3 dir = newPos - parentTransform.position;
                //Now apply the new position, by setting the transform to the indexed parent transform position plus the offset calculated via newPos + offset relative from referenced parent
                transform.position = parentTransform.position + (Vector3.ClampMagnitude(dir, Length));
            }
            MoveMesh();
        }

        void MoveMesh()
        {
            // In play mode, .mesh works on a per-instance copy and leaves the shared asset alone.
            // Edit mode writes sharedMesh directly.
            var mesh = Mesh.mesh;
            List<Vector3> MeshVertices = new List<Vector3>();
            foreach (var trans in _children)
            {
                MeshVertices.Add(trans.position + (trans.right * Width));
                MeshVertices.Add(trans.position + (trans.right * -Width));
            }

            mesh.vertices = MeshVertices.Reversed().ToArray();
            mesh.RecalculateNormals();
        }
        void OnDrawGizmos()
        {
        }
    }
}
