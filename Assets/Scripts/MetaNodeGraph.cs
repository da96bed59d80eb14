/*
 * Builds a coarse graph with one meta PathNode per placed scene's NodeGraph, linked to the meta
 * nodes of scenes in neighbouring segments. Cross-scene path requests first run A* over these meta
 * nodes, then pathfind locally inside a single NodeGraph. Init must run before Setup or any
 * lookup, because it creates the collections they share. Setup runs once per scene and fills the
 * maps that the lookup methods read. A return-to-title event clears the maps, and OnDestroy
 * disposes that subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ModestTree;
using Skyless.Assets.Code.Skyless.AI;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Helpers;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Procgen;
using UniRx;
using UnityEngine;
using Zenject;

public class MetaNodeGraph : MonoBehaviour
{
	[Inject] private IWorldDataRepository _worldDataRepository;
	[Inject] private IGameState _gameState;
	/// <summary>
	/// Setup reads this with the indexer, so a neighbouring scene that has a NodeGraph must already
	/// be registered here.
	/// </summary>
	private Dictionary<NodeGraph, PathNode> _localGraphToMetanode;
	/// <summary>
	/// Keyed by the segment position's hash code, so positions with equal hashes share one entry
	/// and the last Setup overwrites it.
	/// </summary>
	private Dictionary<int, NodeGraph> _positionHashToNodeGraph;
	private HashSet<SkylessScene> _placedScenes;
	/// <summary>
	/// A node's Index equals its slot in this list, which is the list handed to A*.
	/// </summary>
	private List<PathNode> _nodes;
	IList<IDisposable> _disposables = new List<IDisposable>();

	public void Init()
	{
		// The Where filter lets only true values trigger the clear.
		_disposables.Add(_gameState.ReturningToTitleScreen.Where(x => x).Subscribe(y => { ClearMetaNodeGraph(); }));
		_positionHashToNodeGraph = new Dictionary<int, NodeGraph>();
		_localGraphToMetanode = new Dictionary<NodeGraph, PathNode>();
		_placedScenes = new HashSet<SkylessScene>();
		_nodes = new List<PathNode>();
	}
	void OnDestroy()
	{
		_disposables.ForEach(x => x.Dispose());
		_disposables = new List<IDisposable>();
	}
	public void Setup(SkylessScene scene)
	{
		// A scene seen before is ignored, so its meta node and links are not created twice.
		if (_placedScenes.Contains(scene)) { return; }
		_placedScenes.Add(scene);
		NodeGraph nodeGraph = scene.ScriptInstance.NodeGraph;

		if (nodeGraph == null) { Debug.LogError(scene.Name + " Is missing a nodegraph"); return; }

		// Index is read before the Add below, so the third scene gets Index 2, matching its slot
		// in _nodes.
		PathNode master = new PathNode() {
			ConnectedNodes = new List<int>(),
			Position = nodeGraph.transform.position,
			Index = _nodes.Count
		};
		_localGraphToMetanode.Add(nodeGraph, master);
		_nodes.Add(master);
		Region region = scene.ParentSegment.ParentRegion;
		var neighbours = scene.ParentSegment.Position.GetNeighbours(_worldDataRepository.GetRegion(region));

		// Each link is added in both directions, so the meta graph is undirected.
		foreach (SegmentPosition segmentPosition in neighbours)
		{
			var nScene = region.Segments[segmentPosition.Ring][segmentPosition.Index].SkylessScene.ScriptInstance;
			if(nScene != null && nScene.NodeGraph != null)
			{
				master.ConnectedNodes.Add(_localGraphToMetanode[nScene.NodeGraph].Index);
				_localGraphToMetanode[nScene.NodeGraph].ConnectedNodes.Add(master.Index);
			}
		}

		if (_positionHashToNodeGraph.ContainsKey(scene.ParentSegment.Position.GetHashCode()) )
        {
			Debug.Log(scene.Name + " Already in dictionary");
        }
		_positionHashToNodeGraph[scene.ParentSegment.Position.GetHashCode()] = nodeGraph;

		// Zones spawn only after the graph is registered and linked.
		foreach(NodeZone zone in scene.ScriptInstance.NodeZones)
        {
			if(zone != null)
            {
				zone.Spawn();
            }
			else
            {
				Debug.Log("Null nodezone in "+ scene.Name);
            }
        }
	}
	public void ClearMetaNodeGraph() {
		_localGraphToMetanode.Clear();
		_placedScenes.Clear();
		_positionHashToNodeGraph.Clear();
	}

	public List<PathNode> GetNodes() { return _localGraphToMetanode.Select(x => x.Value).ToList(); }

    void OnDrawGizmosSelected()
	{
	}

	/// <summary>
	/// Picks the start graph's exit node nearest the destination graph's origin by 2D distance,
	/// ignoring z. It returns null when start has no exit nodes.
	/// </summary>
	public PathNode GetExitNode(Vector3 pos, NodeGraph start, NodeGraph destination)
	{
		PathNode closest = null;
		float minDist = float.MaxValue;
		foreach(PathNode node in start.ExitNodes)
        {
			float dist = Vector2.Distance(node.GetPosition(), destination.transform.position);
			if (dist < minDist)
			{
				closest = node;
				minDist = dist;
			}
		}
		if(closest != null)
        {
			Debug.DrawLine(pos, closest.GetPosition(),Color.red);
        }

		return closest;
	}

	/// <summary>
	/// The returned path never leaves start's graph. When the graphs differ, end is replaced by the
	/// exit node facing element 1 of the meta route, so the path stops at the border toward the
	/// next graph.
	/// </summary>
	public List<PathNode> LongDistancePathFind(PathNode start, PathNode end)
	{
		if (start == null || end == null) { return null; }
		if (start.Parent != end.Parent)
		{ 
			var metaNodes = AStarPathfinding.AStar(this._nodes, this._localGraphToMetanode[start.Parent], this._localGraphToMetanode[end.Parent]);

			end = GetExitNode(start.GetPosition(), start.Parent, _localGraphToMetanode.First(x => x.Value == metaNodes[1]).Key);
		}
		if (end == null) { return null; }

		return AStarPathfinding.FindPath(start.GetPosition(), end.GetPosition(), null, start.Parent.Nodes, null);
	}

	/// <summary>
	/// When the graphs differ, start becomes the exit node of end's graph nearest start's graph, so
	/// the path runs from that border to end inside end's graph.
	/// </summary>
	public List<PathNode> BorderpathFind(PathNode start, PathNode end)
	{
		if (start == null || end == null) { return null; }
		if (start.Parent != end.Parent)
		{
			var metaNodes = AStarPathfinding.AStar(this._nodes, this._localGraphToMetanode[start.Parent], this._localGraphToMetanode[end.Parent]);

			start = GetExitNode(end.GetPosition(), end.Parent, start.Parent);
		}

		return AStarPathfinding.FindPath(start.GetPosition(), end.GetPosition(), null, start.Parent.Nodes, null);
	}

	/// <summary>
	/// The dictionary indexer throws if either graph was never set up.
	/// </summary>
	public List<PathNode> MetaNodePathFind(NodeGraph startGraph, NodeGraph endGraph)
	{
		return AStarPathfinding.AStar(this._nodes, this._localGraphToMetanode[startGraph], this._localGraphToMetanode[endGraph]);
	}

	public void RegisterSceneNodeGraph(SceneBehaviour scene)
    {
		
    }

	/// <summary>
	/// Among registered graphs whose bounds contain the point, it picks the one whose nearest node
	/// is closest. Comparing squared magnitudes avoids a square root.
	/// </summary>
	public NodeGraph GetGraphForPoint(Vector2 pos)
    {
        float minDist = float.MaxValue;
        NodeGraph closest = null;
        foreach (var node in _localGraphToMetanode)
        {
            bool isBounded = node.Key.CheckPointIsInGraph(pos);
            if (isBounded)
            {
                var nodeGraphN = node.Key.GetClosestNode(pos);
                var tVector = (Vector3)pos - nodeGraphN.GetPosition();
                if (tVector.sqrMagnitude < minDist)
                {
                    minDist = tVector.sqrMagnitude;
                    closest = nodeGraphN.Parent;
                }
            }
        }
		
		//possible that sometimes scenes aren't registered. to simulate, get segment concerned directly 
		if (closest != null) { return closest; }
		// This is null only when Init has not run.
		if (_positionHashToNodeGraph == null) { return null; }
		// Fallback: the point's region and occupied segment give the hash key used in Setup.
		RegionData currentRegion = RegionLocationHelper.GetRegion(pos, _worldDataRepository.GetAllRegions());
		var occupiedSegment = RegionLocationHelper.GetOccupiedSegment(pos, currentRegion);
		if (_positionHashToNodeGraph.ContainsKey(occupiedSegment.GetHashCode()))
        {
			return _positionHashToNodeGraph[occupiedSegment.GetHashCode()];
        }

		return null;
    }

	public NodeGraph GetNodeGraphForScene(SkylessScene scene)
    {
		return null;
    }

	public PathNode GetMetaNode(NodeGraph nodeGraph)
    {
		// Returns null when Init has not run or the graph is unknown, rather than throwing.
		if (_localGraphToMetanode == null) { return null; }
		if (_localGraphToMetanode.ContainsKey(nodeGraph))
        {
			return _localGraphToMetanode[nodeGraph];
        }
		return null;
    }

	public NodeGraph GetGraphFromMetaNode(PathNode pathFindingNode)
    {
		// This is a linear scan, and First throws if no graph maps to the given node.
		return _localGraphToMetanode.First(x => x.Value == pathFindingNode).Key;
	}
}
