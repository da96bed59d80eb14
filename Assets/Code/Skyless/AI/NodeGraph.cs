/*
 * Holds one scene's navigation graph and the AI goal definitions that score nodes within it.
 * PathNode caches a world position derived from its parent graph's rotation and the SceneBehaviour
 * on that graph's parent. NodeGraph finds nearby nodes through a BSPTree on the same object: the
 * tree maps a point to a leaf transform, and each BSPLeaf lists indices into Nodes. NodeGraph also
 * tracks the actors registered with it and tells each of them to Remove when it is destroyed.
 * Passion is a ScriptableObject that computes a multiplied selection weight and a normalised node
 * score from an IAgentContext.
 */
using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Services;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.AI
{
    [System.Serializable]
    public class PathNode
    {
        public Vector3 Position;
        public bool IsExit;
        public List<int> ConnectedNodes;
        public NodeGraph Parent;
        public int Index;

        /// <summary>
        /// Cached world position; computed once by GetPosition and reused until GetPositionNoUpdate
        /// clears globalPosSet.
        /// </summary>
        Vector3 globalPos;
        bool globalPosSet = false;

        /// <summary>
        /// Clears the cache before reading, so the position is always recomputed. The gizmo drawing
        /// uses this so that nodes follow a moved graph in the editor.
        /// </summary>
        public Vector3 GetPositionNoUpdate()
        {
            globalPosSet = false;
            return GetPosition();
        }

        /// <summary>
        /// Rotates the local Position by the parent graph's rotation, then adds the position of the
        /// SceneBehaviour on the graph's parent. The graph's own position is not added. Example:
        /// Position (1,0,0), a graph rotated 90° about z, and a scene at (100,0,0) give (100,1,0).
        /// Nodes with no Parent, such as meta nodes, return Position unchanged.
        /// </summary>
        public Vector3 GetPosition()
        {
            if (!globalPosSet)
            {
                if(Parent != null)
                {
                    globalPos = Parent.transform.rotation * Position;
                    var sceneBehaviour = Parent.transform.parent.GetComponent<SceneBehaviour>();

                    if (sceneBehaviour)
                    {
                        globalPos += sceneBehaviour.transform.position;
                    }
                } else
                {
                    globalPos = Position;
                }

                globalPosSet = true;
            }
            
            return globalPos;
        }
    }

    public class NodeGraph : MonoBehaviour
    {
        public List<PathNode> Nodes;
        public List<PathNode> ExitNodes;
        public List<Actor> Actors { get; private set; }
        

        /// <summary>
        /// Fetched lazily by the bspTree property on first use and then kept.
        /// </summary>
        private BSPTree _bspTree;

        private BSPTree bspTree
        {
            get
            {
                if (_bspTree == null)
                {
                    _bspTree = GetComponent<BSPTree>();
                }
                return _bspTree;
            }
        }

        void Start()
        {
            
        }

        public void RegisterActor(Actor actor)
        {
            // Actors stays null until the first registration.
            if(Actors == null) { Actors = new List<Actor>(); }
            Actors.Add(actor);
        }

        public void Unregister(Actor actor)
        {
            if(Actors.Contains(actor))
            {
                Actors.Remove(actor);
            }
            else
            {
                Debug.LogWarning("Tried to remove actor that did not exist in nodegraph. ");
            }
        }

        /// <summary>
        /// Starts from the BSP leaf containing pos, or from this graph's own transform when the
        /// tree finds no leaf. It climbs to parent leaves until one lists nodes, and returns null
        /// if it climbs above the topmost BSPLeaf. It then returns the node nearest pos by plain 2D
        /// distance over that leaf's indices, ignoring z.
        /// </summary>
        public PathNode GetClosestNode(Vector2 pos)
        {
            PathNode node = null;
            var leaf = bspTree.GetLeaf(pos);
            if(leaf == null)
            {
                leaf = this.transform;
            }
            var bspLeaf = leaf.GetComponent<BSPLeaf>();
            var allLeafsWithNodes = bspLeaf.GetAllNodes();
            while(allLeafsWithNodes.Count == 0)
            {
                bspLeaf = bspLeaf.transform.parent.GetComponent<BSPLeaf>();
                if(bspLeaf == null)
                {
                    return null;
                }
                allLeafsWithNodes = bspLeaf.GetAllNodes();
            }

            if(bspLeaf != null)
            {
                float minDistance = float.MaxValue;
                foreach(int n in allLeafsWithNodes)
                {
                    Vector2 vec = (Vector2)Nodes[n].GetPosition() - pos;
                    float dist = vec.magnitude;
                    if(minDistance > dist)
                    {
                        minDistance = dist;
                        node = Nodes[n];
                    }
                }
            }

            return node;
        }

        /// <summary>
        /// Same leaf climb as GetClosestNode, but a node only counts when a raycast on the Default
        /// layer from pos toward it hits nothing.
        /// </summary>
        public PathNode GetClosestNodeLOS(Vector2 pos)
        {
            PathNode node = null;
            var mLeafTran = bspTree.GetLeaf(pos);
            var bspLeaf = mLeafTran.GetComponent<BSPLeaf>();
            var allLeafsWithNodes = bspLeaf.GetAllNodes();
            while (allLeafsWithNodes.Count == 0)
            {
                bspLeaf = bspLeaf.transform.parent.GetComponent<BSPLeaf>();
                if (bspLeaf == null)
                {
                    return null;
                }
                allLeafsWithNodes = bspLeaf.GetAllNodes();
            }

            // When no visible node is found, it widens the search by one parent level and retries,
            // up to 5 attempts in total, and then returns null. At depth 0 it cannot climb
            // further, so the remaining attempts re-test the same leaf.
            int attempts = 0;
            while(node == null && attempts < 5)
            {
                if (bspLeaf != null)
                {
                    float minDistance = float.MaxValue;
                    foreach (int n in allLeafsWithNodes)
                    {
                        Vector2 vec = (Vector2)Nodes[n].GetPosition() - pos;
                        float dist = vec.magnitude;
                        if (minDistance > dist)
                        {
                            if(Physics2D.Raycast(pos, vec.normalized, dist, LayerMask.GetMask("Default")).collider == null)
                            {
                                minDistance = dist;
                                node = Nodes[n];
                            }
                        }
                    }
                }
                if(node == null)
                {
                    attempts++;
                    if(bspLeaf.Depth > 0)
                    {
                        bspLeaf = bspLeaf.transform.parent.GetComponent<BSPLeaf>();
                    }
                    allLeafsWithNodes = bspLeaf.GetAllNodes();
                }
            }

            return node;
        }

        /// <summary>
        /// Collects the leaves around both points and raises each one up to two levels, stopping at
        /// depth 0, to cover a wider area. It gathers their nodes with the HashSet so that leaves
        /// shared by both points add each node once.
        /// </summary>
        public List<PathNode> GetCombatNodes(Vector3 pos, Vector3 pos2, int radius)
        {
            List<BSPLeaf> surroundingLeafs = new List<BSPLeaf>();
            surroundingLeafs.AddRange(GetSurroundingLeafs(pos, radius));
            surroundingLeafs.AddRange(GetSurroundingLeafs(pos2, radius));

            var nodes = new List<PathNode>();
            var nodeset = new HashSet<int>();
            for(int i = 0; i < surroundingLeafs.Count; i++)
            {
                BSPLeaf l = surroundingLeafs[i];

                for(int j = 0; j < 2; j++)
                {
                    if (l.Depth > 0)
                    {
                        l = l.transform.parent.GetComponent<BSPLeaf>();
                    }
                }

                foreach(int k in l.GetAllNodes())
                {
                    if (!nodeset.Contains(k))
                    {
                        
                        PathNode node = Nodes[k];
                        nodes.Add(Nodes[k]);
                        nodeset.Add(k);
                        // Debug drawing only; it is visible in the Scene view.
                        Debug.DrawLine(pos, node.GetPosition(),Color.cyan);
                    }
                }
            }
            return nodes;
        }

        /// <summary>
        /// True exactly when the BSP tree resolves pos to a leaf.
        /// </summary>
        public bool CheckPointIsInGraph(Vector3 pos)
        {
            var node = bspTree.GetLeaf(pos);
            if (node != null) return true;
            return false;
        }

        /// <summary>
        /// Samples four points at distance threshold around pos, at 0°, 90°, 180° and 270°. For
        /// example, threshold 50 gives offsets of about (50,0), (0,50), (-50,0) and (0,-50). pos
        /// itself is not sampled. The HashSet of transforms removes leaves hit by more than one
        /// sample, and points outside the tree are skipped.
        /// </summary>
        public List<BSPLeaf> GetSurroundingLeafs(Vector3 pos, int threshold)
        {
            HashSet<Transform> scannedLeafs = new HashSet<Transform>();
            for (int i = 0; i < 4; i++)
            {
                int angle = 90 * i;
                Vector3 scanPosition = pos + new Vector3(threshold * Mathf.Cos(angle * Mathf.Deg2Rad), threshold * Mathf.Sin(angle * Mathf.Deg2Rad));
                var bspLeaf = bspTree.GetLeaf(scanPosition);
                if (bspLeaf != null)
                {
                    scannedLeafs.Add(bspTree.GetLeaf(scanPosition));
                }
            }
            var result = new List<BSPLeaf>();
            foreach(var leaf in scannedLeafs)
            {
                result.Add(leaf.GetComponent<BSPLeaf>());
            }
            return result;
        }

        public void OnDrawGizmosSelected()
        {
            if(Nodes != null)
            {
                foreach (var node in Nodes)
                {
                    Gizmos.color = node.IsExit ? Color.red : Color.green;
                    // GetPositionNoUpdate refreshes the cache here, so the GetPosition calls for
                    // the connection lines below use the current transform.
                    Gizmos.DrawSphere(node.GetPositionNoUpdate(), 200.0f);
                    Gizmos.color = Color.blue;
                    foreach (int j in node.ConnectedNodes)
                    {
                        Gizmos.DrawLine(node.GetPosition(), Nodes[j].GetPosition());
                    }
                }
            }
        }

        void OnDestroy()
        {
            if(Actors != null)
            {
                // Iterates a copy, so that Actors can change during the Remove calls without
                // breaking the iteration.
                List<Actor> agentsToRemove = new List<Actor>();
                Actors.ForEach(x => {
                    agentsToRemove.Add(x);

                });
                agentsToRemove.ForEach(x => {
                    x.Remove();
                });
            }
            
        }
    }

    [global::Priderel.Core.Attributes.Serializable]
    [CreateAssetMenu(fileName = "Passion", menuName = "Skyless Objects/AI/Passion", order = 3)]
    public class Passion : ScriptableObject
    {
        [Inject] private ILocomotiveService playerController;

        public const int DEFAULT_BASE_WEIGHT = 10;

        [Header("Weight")]
        public int BaseWeight;
        public List<WeightingMultiplier> Multipliers;

        [Header("Locus")]
        public LocusSelectionMethod locusSelectionMethod;
        /// <summary>
        /// Odin hides LocusTags while LocusIsNotZone returns true, so the tags only show for
        /// NodeZone selection.
        /// </summary>
        [Sirenix.OdinInspector.HideIfAttribute("LocusIsNotZone", true)] public ZoneTag[] LocusTags;
        public List<Score> NodeWeighting;

        public float HomeLimitDistance = 1000;

        [Header("Completion")]
        [global::Priderel.Core.Attributes.Serializable]
        public Test CompletionCondition;
        public bool DespawnOnFinish;
        bool LocusIsNotZone()
        {
            return locusSelectionMethod != LocusSelectionMethod.NodeZone;
        }

        /// <summary>
        /// Gives assets created from the menu a base weight of 10 and a None completion condition.
        /// Multipliers is initialised inside the same branch.
        /// </summary>
        public Passion() {
            BaseWeight = DEFAULT_BASE_WEIGHT;
            if (CompletionCondition == null)
            {
                CompletionCondition = new Test();
                CompletionCondition.Type = ConditionType.None;
                if (Multipliers == null)
                {
                    Multipliers = new List<WeightingMultiplier>();
                }
            }

        
        }

        public Passion NextPassion;

        /// <summary>
        /// Starts from BaseWeight and multiplies in the Multiplier of each entry whose condition is
        /// met for the agent. Example: base 10 with met multipliers 2 and 3 and an unmet 5 gives
        /// 60. A met multiplier of 0 makes the weight 0.
        /// </summary>
        public int GetWeight(IAgentContext agentContext)
        {
            int totalWeight =
                (from w in Multipliers where w.Condition.IsMet(agentContext) select w.Multiplier).Aggregate(BaseWeight, (current, multiplier) => current * multiplier);
            return totalWeight;
        }

        public bool HomeLimit;
        /// <summary>
        /// Returns -1 when HomeLimit is on and the agent is farther than HomeLimitDistance from
        /// home, and 0 when there are no scores. Otherwise it divides the sum of ScoreNode results
        /// by the sum of absolute weights. Example: results 4 and -2 with weights 2 and -2 give 2 /
        /// 4 = 0.5.
        /// </summary>
        public virtual float GetNodeScore(IAgentContext agentContext)
        {
            if(HomeLimit && Vector2.Distance(agentContext.AgentPosition, agentContext.HomePosition) > HomeLimitDistance)
            {
                //if we're outside home limit, return negative scores
                return -1;
            }

            if (NodeWeighting.Count == 0) { return 0; }
            float total = 0;
            float normalised = 0;
            foreach(Score score in NodeWeighting)
            {
                total += score.ScoreNode(agentContext);
                normalised += Mathf.Abs(score.Weight);
            }
            total /= normalised;
            return total;
        }

        public enum LocusSelectionMethod { Player, NodeZone, Node, Tranquil }
    }
}
