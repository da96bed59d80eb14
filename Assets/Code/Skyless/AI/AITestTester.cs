/*
 * Editor-only debug view: draws a blue cube at this object, then runs the node-list pathfinder
 * from here to the world origin over the assigned graph's nodes and marks each returned node with
 * a cyan cube, recomputed on every gizmo pass.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.AI
{
    public class AITestTester : MonoBehaviour
    {
        public Tactic tactic;
        public bool score;
        public NodeGraph nodeGraph;

        void OnDrawGizmos()
        {
            if (nodeGraph == null)
            {
                return;
            }
            Gizmos.color = Color.blue;
            Gizmos.DrawCube(this.transform.position, Vector3.one * 200f);

            var nodes = nodeGraph.Nodes;
            List<PathNode> path = AStarPathfinding.FindPath(this.transform.position, Vector2.zero, null, nodes, null);
            Gizmos.color = Color.cyan;
            foreach (var p in path)
            {
                Gizmos.DrawCube(p.GetPosition(), Vector3.one * 100f);
            }

        }
    }
}
