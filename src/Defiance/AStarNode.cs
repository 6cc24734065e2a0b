using System.Collections;

namespace Defiance
{
    /// <summary>
    /// One state in an AStar search. Subclasses say which states are equal, estimate the
    /// remaining cost to the goal and list the states reachable in one step.
    /// </summary>
    public abstract class AStarNode
    {
        public ulong id;

        /// <summary>
        /// The node this one was reached from; AStar follows it back to build the path.
        /// </summary>
        public AStarNode Parent { get; set; }

        public AStarNode GoalNode { get; set; }

        /// <summary>
        /// Cost of the path from the start to this node.
        /// </summary>
        public float Cost { get; set; }

        /// <summary>
        /// Estimated cost from this node to the goal, set by Calculate.
        /// </summary>
        public float GoalEstimate { get; set; }

        public float TotalCost
        {
            get { return Cost + GoalEstimate; }
        }

        protected AStarNode(AStarNode parent, AStarNode goalNode, float cost)
        {
            Parent = parent;
            GoalNode = goalNode;
            Cost = cost;
        }

        public abstract bool IsSameState(AStarNode node);

        public abstract void Calculate();

        /// <summary>
        /// Clears the list and fills it with the nodes one step away.
        /// </summary>
        public abstract void GetSuccessors(ArrayList successors);

        public abstract void PrintNodeInfo();
    }
}
