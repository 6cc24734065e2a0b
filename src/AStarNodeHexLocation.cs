/*
 * Adapts hex-map Location objects to the AStarNode search. Each node wraps one location and takes
 * its id for state comparison. The estimate of remaining cost is the cube distance to the goal
 * location times ten. Successors come from the location's neighbours, and each step adds the
 * neighbour's pathing cost from this location to the accumulated Cost.
 */
using System.Collections;
using Defiance;

namespace Archmage
{
	public class AStarNodeHexLocation : AStarNode
	{
		public Location location;

		public AStarNodeHexLocation(AStarNode AParent, AStarNode AGoalNode, float cost, Location location) : base(AParent, AGoalNode, cost)
		{
			this.location = location;
			// IsSameState compares this id, so two nodes over the same location count as one
			// state.
			id = location.id;
			Calculate();
		}

		protected virtual void AddSuccessor(ArrayList ASuccessors, Location location, float cost)
		{
			float distance = cost;
			var node = new AStarNodeHexLocation(this, this.GoalNode, this.Cost + distance, location);

			// Only a direct step back to the parent is dropped here; older ancestors are not
			// filtered.
			if (node.IsSameState(Parent))
			{
				return;
			}

			ASuccessors.Add(node);
		}

		public override bool IsSameState(AStarNode ANode)
		{
			if (ANode == null)
			{
				return false;
			}
			return ANode.id == id;
		}

		public override void Calculate()
		{
			if ((GoalNode != null && location != null))
			{
				var goalLocation = ((AStarNodeHexLocation) GoalNode).location;
				
				// Example: a goal three hexes away gives an estimate of 30.
				GoalEstimate = HexMapUtility.CubeDistance(location.Position, goalLocation.Position) * 10;
			}
			else
			{
				GoalEstimate = 0.0f;
			}
		}

		public override void GetSuccessors(ArrayList ASuccessors)
		{
			ASuccessors.Clear();
			foreach (Location l in location.GetNeighbors())
			{
				AddSuccessor(ASuccessors, l, l.GetPathingCost(location));
			}
		}

		public override void PrintNodeInfo()
		{
			System.Console.WriteLine("Cost:\t{0}\tEst:\t{1}\tTotal:\t{2}", Cost, GoalEstimate, TotalCost);
		}

		public static string PrintSolution(ArrayList ASolution)
		{
			string str = "";

			foreach (AStarNodeHexLocation  node in ASolution)
			{
				str += string.Format("{0} -> ", node.location.name);
			}
			return str;
		}
		
		public override string ToString()
		{
			return string.Format("{0}, tCost: {1}", location.name, TotalCost);
		}
	}

}
