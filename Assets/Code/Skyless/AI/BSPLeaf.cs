/*
 * One cell of the binary space partition built by BSPTree, storing its bounds, depth, whether
 * splitting stopped here, and the node indices assigned to it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.AI
{
    public class BSPLeaf : MonoBehaviour
    {
        public Bounds BoundingRectangle;
        public bool End;
        public int Depth;
        public List<int> Nodes;
        List<int> ReturnValue; //improve GC

        //don't modify this
        public List<int> GetAllNodes()
        {
            // The list is built on the first call and returned as-is afterwards, so later changes
            // to Nodes or to child leaves are not reflected.
            if (ReturnValue != null)
            {
                return ReturnValue;
            }
            ReturnValue = new List<int>();

            ReturnValue.AddRange(Nodes);
            var leafs = gameObject.GetComponentsInChildren<BSPLeaf>();
            foreach (var leaf in leafs)
            {
                ReturnValue.AddRange(leaf.Nodes);
            }
            return ReturnValue;
        }

        public void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.green;
            // The bounds are drawn in this leaf's local space around its origin. Resetting the
            // matrix afterwards leaves other gizmos unaffected.
            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.DrawWireCube(Vector3.zero, BoundingRectangle.size);
            Gizmos.matrix = Matrix4x4.identity;
        }
    }
}
