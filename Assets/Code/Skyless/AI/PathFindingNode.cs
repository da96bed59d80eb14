using Skyless.Assets.Code.Skyless.Game.Weapons;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.AI
{
	/// <summary>
	/// the lowest level agent utility, gives access to a NodeGraph
	/// </summary>
	public class PathFindingNode: AStarNode
	{
		public bool exitNode;
		public NodeGraph parent;

		public PathFindingNode() { }

		/// <summary>
		/// Every node shows as a red sphere of radius 50 in the Scene view, whether selected or
		/// not.
		/// </summary>
		void OnDrawGizmos() {
			Gizmos.color = Color.red;
			Gizmos.DrawSphere(this.transform.position, 50);
		}
		void OnDrawGizmosSelected() {
			
		}

	}
}
