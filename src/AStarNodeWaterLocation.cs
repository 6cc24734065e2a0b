/*
 * Restricts hex-location search to water. It reuses the parent node's state check and distance
 * estimate, but only expands into neighbours that are water tiles or hold a town, and it skips any
 * neighbour flagged isTown.
 */
using System.Collections;
using Defiance;

namespace Archmage
{
	public class AStarNodeWaterLocation : AStarNodeHexLocation
	{
		public AStarNodeWaterLocation(AStarNode AParent, AStarNode AGoalNode, float cost, Location location) : base(AParent, AGoalNode, cost, location)
		{
		}
		/// <summary>
		/// Overridden so successors are built as water nodes; without it, expansion would produce
		/// plain hex-location nodes without this filter.
		/// </summary>
		protected override void AddSuccessor(ArrayList ASuccessors, Location location, float cost)
		{
			float distance = cost;
			var node = new AStarNodeWaterLocation(this, this.GoalNode, this.Cost + distance, location);

			if (node.IsSameState(Parent))
			{
				return;
			}

			ASuccessors.Add(node);
		}
		public override void GetSuccessors(ArrayList ASuccessors)
		{
			ASuccessors.Clear();
			foreach (Location l in location.GetNeighbors())
			{
				bool notTown = !l.isTown;
				bool walkable = l.IsWaterTile || l.GetTownAtLocation() != null;
				if (notTown && walkable)
				{
					AddSuccessor(ASuccessors, l, l.GetPathingCost(location));
				}
			}
		}
	}

}
