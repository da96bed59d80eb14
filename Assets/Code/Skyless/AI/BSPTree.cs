/*
 * Builds and queries a binary space partition of path nodes as a hierarchy of BSPLeaf GameObjects.
 * Split recursively halves a leaf along alternating axes and moves each node index into the child
 * on its side. Collapse lifts objects out of terminal leaves and then destroys the leaf hierarchy.
 * The GetLeaf methods descend from this object to the deepest leaf containing a point. They
 * convert query points into this object's parent space, so bounds are compared in that space and a
 * parent transform is required.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.AI
{
    public class BSPTree : MonoBehaviour
    {
        public int BSPDepth = 10;

        /// <summary>
        /// Empties root.Nodes into two new child leaves, then recurses into each until depth
        /// reaches BSPDepth; with the default of 10, children made at depth 10 are marked End. A
        /// leaf with no nodes gets no children and is not marked End.
        /// </summary>
        public void Split(BSPLeaf root, bool horizontal, List<PathNode> nodes, int depth = 0)
        {
            if (root.Nodes.Count == 0)
            {
                return;
            }
            var parentLeaf = root;

            var parentBounds = parentLeaf.BoundingRectangle;

            var nodeToDir = new Dictionary<int, bool>(); // false for left, right otherwise
            // Iterating backwards keeps RemoveAt from shifting entries not yet visited. A
            // duplicate index throws on Add, and a node exactly on the dividing line goes to the
            // first child.
            for (int i = root.Nodes.Count - 1; i >= 0; i--)
            {
                var node = root.Nodes[i];
                var dir = (Vector2)(nodes[node].GetPosition() - root.transform.position);

                var asubIsStuff = dir.y > 0;
                if (horizontal)
                {
                    asubIsStuff = dir.x > 0;
                }
                nodeToDir.Add(node, asubIsStuff);
                root.Nodes.RemoveAt(i);
            }

            // Example: a 400x200 parent split horizontally gives offset (100,0) and child size
            // 200x200, with child centres at the parent centre minus and plus 100 on x.
            var pos = parentBounds.size / 4;
            pos.z = 0;
            var pos2 = parentBounds.size;
            if (horizontal)
            {
                pos.y = 0;
                pos2.x /= 2;
            }
            else
            {
                pos.x = 0;
                pos2.y /= 2;
            }

            var newLeafAsub = new GameObject("Leaf1");
            var leafComp = newLeafAsub.AddComponent<BSPLeaf>();
            leafComp.Depth = depth;
            leafComp.Nodes = new List<int>();
            leafComp.BoundingRectangle.center = parentBounds.center - pos;
            leafComp.BoundingRectangle.size = pos2;
            newLeafAsub.transform.position = leafComp.BoundingRectangle.center;

            var newLeafBsub = new GameObject("Leaf2");
            leafComp = newLeafBsub.AddComponent<BSPLeaf>();
            leafComp.Depth = depth;
            leafComp.Nodes = new List<int>();
            leafComp.BoundingRectangle.center = parentBounds.center + pos;
            leafComp.BoundingRectangle.size = pos2;
            newLeafBsub.transform.position = parentBounds.center + pos;

            newLeafAsub.transform.SetParent(root.transform, true);
            newLeafBsub.transform.SetParent(root.transform, true);

            foreach (var nodeDir in nodeToDir)
            {
                Transform temp = newLeafAsub.transform;
                if (nodeDir.Value)
                {
                    temp = newLeafBsub.transform;
                }
                temp.GetComponent<BSPLeaf>().Nodes.Add(nodeDir.Key);
            }

            if (depth < BSPDepth)
            {
                Split(newLeafAsub.GetComponent<BSPLeaf>(), !horizontal, nodes, depth + 1);
                Split(newLeafBsub.GetComponent<BSPLeaf>(), !horizontal, nodes, depth + 1);
            }
            else
            {
                newLeafAsub.GetComponent<BSPLeaf>().End = true;
                newLeafBsub.GetComponent<BSPLeaf>().End = true;
            }
        }

        /// <summary>
        /// Objects parented under End leaves are moved to this object, keeping their world
        /// position, before every leaf GameObject is destroyed with DestroyImmediate, which also
        /// works in edit mode.
        /// </summary>
        [Sirenix.OdinInspector.Button("Collapse")]
        public void Collapse()
        {
            BSPLeaf[] leaves = GetComponentsInChildren<BSPLeaf>();
            for (int j = 0; j < leaves.Length; j++)
            {
                if (leaves[j].End)
                {
                    for (int i = leaves[j].transform.childCount - 1; i >= 0; i--)
                    {
                        leaves[j].transform.GetChild(i).SetParent(this.transform, true);
                    }
                }
            }
            for (int i = leaves.Length - 1; i >= 0; i--)
            {
                DestroyImmediate(leaves[i].gameObject);
            }
        }
        public Transform GetLeaf(Vector3 pos, Vector3 pos2)
        {
            pos = transform.parent.InverseTransformPoint(pos);
            pos2 = transform.parent.InverseTransformPoint(pos2);
            BSPLeaf bspLeaf = GetLeafRec(pos, this.transform).GetComponent<BSPLeaf>();
            if (bspLeaf == null)
            {
                return transform;
            }

            // Climbs from the deepest leaf holding pos until a leaf's bounds also hold pos2.
            // Reaching an ancestor without a BSPLeaf returns this tree's transform.
            while (!bspLeaf.BoundingRectangle.Contains(pos2) && bspLeaf != null)
            {
                bspLeaf = bspLeaf.transform.parent.GetComponent<BSPLeaf>();
                if (bspLeaf == null)
                {
                    return transform;
                }
            }

            return bspLeaf.transform;
        }

        public Transform GetLeaf(Vector3 pos)
        {
            pos = transform.parent.InverseTransformPoint(pos);
            // Bounds.Contains tests z as well, so z is cleared first. A result that is this object
            // or a depth-0 leaf gives null.
            pos.z = 0;
            Transform ret = GetLeafRec(pos, this.transform);
            BSPLeaf temp = ret.GetComponent<BSPLeaf>();
            if (temp != null && temp.Depth > 0)
            {
                return ret;
            }
            return null;
        }

        public Transform GetLeafRec(Vector3 pos, Transform root)
        {
            BSPLeaf ret = null;
            // Only the first two children are checked. If both contain the point, as on a shared
            // edge, the second wins, and no match returns root itself.
            for (int i = 0; i < System.Math.Min(2, root.childCount); i++)
            {
                var leaf = root.GetChild(i).GetComponent<BSPLeaf>();

                if (leaf != null && leaf.BoundingRectangle.Contains(pos))
                {
                    ret = leaf;
                }
            }
            if (ret == null)
            {
                return root;
            }

            if (ret.End)
            {
                return ret.transform;
            }
            return GetLeafRec(pos, ret.transform);
        }
    }
}
