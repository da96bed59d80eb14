/*
 * Finds a route between two points over a graph of PathNode objects. Both FindPath overloads pick
 * start and end nodes near the given points, return a one-node list when no search is needed, and
 * otherwise hand off to AStar. AStar runs a best-first search and rebuilds the route through
 * stored predecessor indices. Neighbours and predecessors are looked up as nodes[index], so each
 * node's Index must equal its position in the list passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.AI
{
    public class AStarPathfinding : MonoBehaviour
    {
        public static List<PathNode> FindPath(Vector2 startPos, Vector2 endPos, Tactic tactic, IAgentContext agentContext, NodeGraph nodeGraph)
        {
            var start = nodeGraph.GetClosestNodeLOS(startPos);
            var end = nodeGraph.GetClosestNode(endPos);
            if (start == end)
            {
                return new List<PathNode> { start };
            }

            // Nodes whose Parent values differ are not searched between, and the caller gets only
            // the start node.
            if (start.Parent != end.Parent)
            {
                return new List<PathNode> { start };
            }

            return AStar(nodeGraph.Nodes, start, end, tactic, agentContext);
        }

        public static List<PathNode> FindPath(Vector2 startPos, Vector2 endPos, Tactic tactic, List<PathNode> nodes, IAgentContext agentContext)
        {
            float smallestStartDist = float.MaxValue;
            float smallestEndDist = float.MaxValue;
            // Seeding with nodes[0] means an empty list throws here. Because the comparisons are
            // strict, a tie keeps the earlier node.
            PathNode start = nodes[0];
            PathNode end = nodes[0];
            foreach (var node in nodes)
            {
                float dist = Vector3.Distance(node.GetPosition(), startPos);
                if (dist < smallestStartDist)
                {
                    start = node;
                    smallestStartDist = dist;
                }
                dist = Vector3.Distance(node.GetPosition(), endPos);
                if (dist < smallestEndDist)
                {
                    end = node;
                    smallestEndDist = dist;
                }
            }
            if (start == end)
            {
                return new List<PathNode> { start };
            }
            return AStar(nodes, start, end, tactic, agentContext);
        }

        public static List<PathNode> AStar(List<PathNode> nodes, PathNode start, PathNode end, Tactic currentTactic = null, IAgentContext agentContext = null)
        {
            if (start == null || end == null)
            {
                return null;
            }

            // nodeToFScore holds the cost so far from start, and nodeToDest holds the
            // straight-line estimate to end; their sum ranks the agenda. Predecessors are stored
            // by Index, not by object.
            var nodeToPreviousNode = new Dictionary<int, int>();
            var nodeToFScore = new Dictionary<PathNode, float>()
            {
                { start, 0 }
            };
            var nodeToDest = new Dictionary<PathNode, float>()
            {
                { start, Vector2.Distance(start.GetPosition(), end.GetPosition()) }
            };
            var agenda = new HashSet<PathNode>() { start };
            var seen = new HashSet<PathNode>();

            while (agenda.Count > 0)
            {
                // A linear scan finds the lowest cost-plus-estimate, so each pick takes time
                // proportional to the agenda size.
                float min = float.MaxValue;
                PathNode current = agenda.First();
                foreach (var node in agenda)
                {
                    if (min > nodeToDest[node] + nodeToFScore[node])
                    {
                        min = nodeToDest[node] + nodeToFScore[node];
                        current = node;
                    }
                }

                agenda.Remove(current);
                seen.Add(current);
                foreach (var connNodeInt in current.ConnectedNodes)
                {
                    PathNode connectedNode = nodes[connNodeInt];
                    // The goal is detected when it is first reached as a neighbour, before it is
                    // expanded, and the path is walked back from current. The start node has no
                    // predecessor entry, so the walk stops there, and the reversed list runs from
                    // start to end.
                    if (connectedNode == end)
                    {
                        var path = new List<PathNode>() { connectedNode };
                        PathNode prevNode = current;
                        while (prevNode != null)
                        {
                            path.Add(prevNode);
                            if (nodeToPreviousNode.ContainsKey(prevNode.Index))
                            {
                                prevNode = nodes[nodeToPreviousNode[prevNode.Index]];
                            }
                            else
                            {
                                prevNode = null;
                            }
                        }
                        path.Reverse();
                        return path;
                    }

                    if (!seen.Contains(connectedNode))
                    {
                        float dangerScore = 0f;
                        // With dangerScore at 0, an edge costs a tenth of its length (100 units
                        // adds 10), while the estimate uses the full distance, so nodes nearer the
                        // end are strongly favoured.
                        float score = nodeToFScore[current] + Vector2.Distance(current.GetPosition(), connectedNode.GetPosition()) * (dangerScore + 0.1f);
                        if (!agenda.Contains(connectedNode))
                        {
                            agenda.Add(connectedNode);
                            nodeToDest.Add(connectedNode, Vector2.Distance(connectedNode.GetPosition(), end.GetPosition()));
                            nodeToPreviousNode.Add(connectedNode.Index, current.Index);
                            nodeToFScore.Add(connectedNode, score);
                        }

                        // For a node just added the scores are equal and nothing changes; for a
                        // node already on the agenda this keeps the cheaper route. Nodes in seen
                        // are never reopened.
                        if (nodeToFScore[connectedNode] > score)
                        {
                            nodeToFScore[connectedNode] = score;
                            nodeToPreviousNode[connectedNode.Index] = current.Index;
                        }
                    }
                }
            }

            // The agenda ran out without reaching end, so this returns an empty list, unlike the
            // null returned for a missing start or end.
            return new List<PathNode>();
        }
    }
}
