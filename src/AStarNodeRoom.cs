/*
 * Adapts RoomDD rooms from the dungeon layout to the AStarNode search. Each node copies its room's
 * x and y, and the estimate is the straight-line distance from the room to the goal node's
 * coordinates. Successors are the rooms across each of the room's doors, each step costing 1.
 * States match by room id.
 */
using System.Collections;
using System;
using Defiance;
using UnityEngine;

namespace Archmage
{
	public class AStarNodeRoom : AStarNode
	{
		public float X;
		public float Y;
		public RoomDD room;

		public AStarNodeRoom(AStarNode AParent, AStarNode AGoalNode, float cost, RoomDD r) : base(AParent, AGoalNode, cost)
		{
			room = r;
			X = r.x;
			Y = r.y;
			Calculate();
		}

		void AddSuccessor(ArrayList ASuccessors, RoomDD r, float cost)
		{
			float distance = cost;
			var node = new AStarNodeRoom(this, this.GoalNode, this.Cost + distance, r);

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
			// The explicit cast throws InvalidCastException if the other node is of a different
			// node type.
			return ((AStarNodeRoom)ANode).room.id == room.id;
		}

		public override void Calculate()
		{
			if ((GoalNode != null && room != null))
			{
				float dx = room.x - ((AStarNodeRoom)GoalNode).X;
				float dy = room.y - ((AStarNodeRoom)GoalNode).Y;
				// Example: a room at (0,0) with the goal at (3,4) gives an estimate of 5.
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
			foreach (var door in room.GetDoors())
			{
				// A door joins room1 and room2, and whichever side this room is on, the successor
				// is the room on the other side.
				if (door.room1 == room)
				{
					AddSuccessor(ASuccessors, door.room2, 1f);
				}
				else
				{
					AddSuccessor(ASuccessors, door.room1, 1f);
				}
			}
		}

		public override void PrintNodeInfo()
		{
			Console.WriteLine("X:\t{0}\tY:\t{1}\tCost:\t{2}\tEst:\t{3}\tTotal:\t{4}", X, Y, Cost, GoalEstimate, TotalCost);
		}

		public static string PrintSolution(ArrayList ASolution)
		{
			string str = "";

			foreach (AStarNodeRoom node in ASolution)
			{
				str += string.Format("{0}->", node.room.id);
			}
			return str;
		}
		
		public override string ToString()
		{
			return room.id + " " + TotalCost;
		}
	}

}
