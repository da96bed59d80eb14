/*
 * Chooses a passion for an agent by weighted random draw and turns the chosen passion into a
 * target path node. How the target is found depends on the passion's locus selection method. It
 * can be the node nearest the player, a landmark from the current character's generated world, or
 * a node from the agent's current graph. Graph nodes are either sampled at random near the agent's
 * home or scored by the passion's node weighting.
 */
using System.Collections.Generic;
using System.Linq;
using ModestTree;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Game.Weapons;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;

namespace Skyless.Assets.Code.Skyless.AI
{
    public class PassionService: IPassionService
    {
    	[Inject] private ILocomotiveService _playerController;
    	[Inject] private ICharacterService _characterService;
    	[Inject] private MetaNodeGraph _metaNodeGraph;
    	[Inject] private IRandomUtility _randomUtility;
    	[Inject] private Game.Procedural_Generation.Interfaces.IWorldDataRepository _worldDataRepository;

        public PassionService() { }

        public Passion GetForAgent(IEnumerable<Passion> passionList, IAgentContext agentContext)
        {
            // Each passion's weight is computed against this agent's context, so the same list
            // gives different odds for different agents.
            var choices = passionList.Select(x => new Weighted<Passion>(x.GetWeight(agentContext), x));
            return _randomUtility.GetByRandomWeighted(choices.Cast<IWeighted<Passion>>());
        }
        
        
        
        public PathNode GetTargetNode(Passion passion, IAgentContext agentContext)
        {
            switch (passion.locusSelectionMethod)
            {
                case Passion.LocusSelectionMethod.Player:
                    return _playerController.GetNearestNode();
                case Passion.LocusSelectionMethod.NodeZone:
                    return GetLandmark(passion);
                case Passion.LocusSelectionMethod.Node:
	                return GetNode(passion, agentContext);
            }

            // A locus selection method not handled by the switch yields no target.
            return null;
        }

		private PathNode GetNode(Passion passion, IAgentContext agentContext)
		{
			if (agentContext == null)
			{
				// A missing context gives a new, empty node rather than null.
				return new PathNode();
			}
			
			if (passion.NodeWeighting.Count == 0)
			{
				// Squared distances are compared, so the limit is squared too and no square root
				// is taken.
				var dis = float.MaxValue;
				PathNode targetNode = null;
				
				var infiniteloopcheck = 0;
				// The loop only repeats while the home limit is on and the sample lies outside it.
				// With the limit off, the first random node is returned. After 200 samples the
				// last one is returned wherever it lies.
				do
				{
					infiniteloopcheck++;
					var rnd = _randomUtility.RandomInt(agentContext.CurrentNodeGraph.Nodes.Count);
					targetNode = agentContext.CurrentNodeGraph.Nodes[rnd];
					dis = (targetNode.GetPosition() - agentContext.HomePosition).sqrMagnitude;
				} while (
					dis > passion.HomeLimitDistance * passion.HomeLimitDistance && (passion.HomeLimit && infiniteloopcheck < 200)
				);

				if (infiniteloopcheck >= 200)
				{
					Debug.Log(agentContext.Agent.name);
					Debug.Log("Error finding home");
				}
				
				return targetNode;
			}

			PathNode candidateNode = null;
			float bestUtility = float.MinValue;

			var graphList = agentContext.CurrentNodeGraph.Nodes.ToList();
			var currentMeta = _metaNodeGraph.GetMetaNode(agentContext.CurrentNodeGraph);

            // The list is shuffled first so that nodes with equal scores win at random: the strict
            // greater-than keeps the first best node seen.
            graphList = graphList.OrderBy(i => Random.value).ToList();

            foreach (var workingNode in graphList)
            {
				// The shared context's agent position is overwritten with each candidate, so that
				// GetNodeScore scores from that node. Afterwards it still holds the last
				// candidate's position.
				agentContext.AgentPosition = workingNode.GetPosition();
				float score = passion.GetNodeScore(agentContext);
                if (score > bestUtility)
                {
                    candidateNode = workingNode;
                    bestUtility = score;
                }
            }

            // Null only when the graph has no nodes.
            return candidateNode;
		}
		
		private PathNode GetLandmark(Passion passion)
		{
			if (_characterService.CurrentCharacter == null)
			{
				return null;
			}
			List<Vector2> options = new List<Vector2>();
			foreach (Region region in _characterService.CurrentCharacter.GeneratedWorld.Regions)
			{
				foreach (Segment segment in region.SegmentList())
				{
					if (segment.SkylessScene == null)
					{
						continue;
					}
					SceneData sceneData = _worldDataRepository.GetScene(segment.SkylessScene);
					foreach (NodeZoneData zone in sceneData.NodeZoneDatas)
					{
						// A zone qualifies if it shares a tag with the passion. It also qualifies
						// if either tag list is empty, so an empty list works as a wildcard.
						if (zone.tags.Intersect(passion.LocusTags).Any() || passion.LocusTags.IsEmpty() || zone.tags.IsEmpty())
						{
							foreach (LandmarkData landmark in zone.landMarks)
							{
								// The landmark's local position is rotated about the z-axis by the
								// segment's rotation. No segment offset is added.
								options.Add(Quaternion.Euler(0, 0, segment.GetRotation()) * (Vector3) landmark.LocalPosition);
							}
						}
					}

				}
			}
			if (options.Count == 0)
			{
				return null;
			}
			Vector2 dest = options[_randomUtility.WithinRange(0, options.Count)];
			NodeGraph destNodeGraph = _metaNodeGraph.GetGraphForPoint(dest);
			if (destNodeGraph == null)
			{
				return null;
			}
			
			// The cyan line from the picked point to its nearest node stays visible in the scene
			// view for 30 seconds.
			Debug.DrawLine(dest, destNodeGraph.GetClosestNode(dest).GetPosition(), Color.cyan, 30);
			return destNodeGraph.GetClosestNode(dest);
		}
    }
}
