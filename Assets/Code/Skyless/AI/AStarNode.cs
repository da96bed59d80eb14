/*
 * Scene component listing its linked neighbour nodes, plus an index hidden from the Inspector.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.AI
{
    public class AStarNode : MonoBehaviour
    {
        public List<AStarNode> connectedNodes;
        [HideInInspector]
        public int Index;
    }
}
