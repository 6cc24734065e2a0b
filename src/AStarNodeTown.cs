/*
 * Runs A* over towns. Each node wraps one Town, compares states by town id, and estimates
 * remaining cost as the hex cube distance between this town and the goal town. Neighbour towns
 * become successors, each costed by its cube distance from this town, so step costs and the
 * estimate are in the same unit.
 */
using System;
using System.Collections;
using Defiance;

namespace Archmage
{
	public class AStarNodeTown : AStarNode
	{
		public Town town;

		public AStarNodeTown(AStarNode AParent, AStarNode AGoalNode, float cost, Town town) : base(AParent, AGoalNode, cost)
		{
			this.town = town;
			Calculate();
		}

		void AddSuccessor(ArrayList ASuccessors, Town town, float cost)
		{
			float distance = cost;
			var node = new AStarNodeTown(this, this.GoalNode, this.Cost + distance, town);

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
			return ((AStarNodeTown) ANode).town.id == town.id;
		}

		public override void Calculate()
		{
			if ((GoalNode != null && town != null))
			{
				var goalLocation = ((AStarNodeTown) GoalNode).town;
				// This estimate is not scaled, unlike the hex-location node's, and it matches
				// successor costs, which are also cube distances. For example, a town 4 hexes away
				// gives an estimate of 4.
				GoalEstimate = HexMapUtility.CubeDistance(town.Position, goalLocation.Position);
			}
			else
			{
				GoalEstimate = 0.0f;
			}
		}

		public override void GetSuccessors(ArrayList ASuccessors)
		{
			ASuccessors.Clear();
			foreach (var l in town.GetNeighborTowns())
			{
				// Skips the town itself if GetNeighborTowns returns it, which would otherwise add
				// a self-loop.
				if (l == town)
				{
					continue;
				}
				AddSuccessor(ASuccessors, l, HexMapUtility.CubeDistance(town.Position, l.Position));
			}
		}

		public override void PrintNodeInfo()
		{
			Console.WriteLine("Cost:\t{0}\tEst:\t{1}\tTotal:\t{2}", Cost, GoalEstimate, TotalCost);
		}

		public static string PrintSolution(ArrayList ASolution)
		{
			string str = "";

			foreach (var  node in ASolution)
			{
				str += string.Format("{0} -> ", ((AStarNodeTown) node).town.name);
			}
			return str;
		}
		
		public override string ToString()
		{
			return string.Format("{0}, tCost: {1}", town.name, TotalCost);
		}
	}

}
