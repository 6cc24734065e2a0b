/*
 * Applies the same search to Card objects. Each node keeps the card's x and y and estimates
 * remaining cost by the Euclidean distance to the goal card. It expands to the cards returned by
 * GetNeighboringRooms at a cost of 1 per step, and states match by card id.
 */
using System.Collections;
using System;
using Defiance;
using UnityEngine;

namespace Archmage
{
	public class AStarNodeRoomCard : AStarNode
	{
		public float X;
		public float Y;
		public Card room;

		public AStarNodeRoomCard(AStarNode AParent, AStarNode AGoalNode, float cost, Card r) : base(AParent, AGoalNode, cost)
		{
			room = r;
			X = r.x;
			Y = r.y;
			// Calculate runs in the constructor, so the goal node must be built first and passed
			// in. A node built with a null goal gets an estimate of 0.
			Calculate();
		}

		void AddSuccessor(ArrayList ASuccessors, Card r, float cost)
		{
			float distance = cost;
			var node = new AStarNodeRoomCard(this, this.GoalNode, this.Cost + distance, r);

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
			return ((AStarNodeRoomCard)ANode).room.id == room.id;
		}

		public override void Calculate()
		{
			if ((GoalNode != null && room != null))
			{
				float dx = room.x - ((AStarNodeRoomCard)GoalNode).X;
				float dy = room.y - ((AStarNodeRoomCard)GoalNode).Y;
				GoalEstimate = (float)Math.Sqrt(dx * dx + dy * dy);
			}
			else
			{
				GoalEstimate = 0.0f;
			}
		}

		public override void GetSuccessors(ArrayList ASuccessors)
		{
			ASuccessors.Clear();
			foreach (var r in room.GetNeighboringRooms())
			{
				AddSuccessor(ASuccessors, r, 1f);
			}
		}

		public override void PrintNodeInfo()
		{
			Console.WriteLine("X:\t{0}\tY:\t{1}\tCost:\t{2}\tEst:\t{3}\tTotal:\t{4}", X, Y, Cost, GoalEstimate, TotalCost);
		}

		public static string PrintSolution(ArrayList ASolution)
		{
			string str = "";

			foreach (AStarNodeRoomCard node in ASolution)
			{
				// Produces text such as "(0,0)->(1,0)->", with a trailing arrow.
				str += string.Format("({0},{1})->", node.X, node.Y);
			}
			return str;
		}
		
		public override string ToString()
		{
			return $"({X},{Y}) {TotalCost}";
		}
	}

}
