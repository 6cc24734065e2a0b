using System.Collections;
using System.Collections.Generic;

namespace Defiance
{
    /// <summary>
    /// A* search over AStarNodes. After FindPath, Solution holds the path from the start node to
    /// the goal, both included, or is empty when no path was found within the step limit.
    /// </summary>
    public class AStar
    {
        public ArrayList Solution { get; private set; } = new ArrayList();

        public void FindPath(AStarNode startNode, AStarNode goalNode, int maxSteps)
        {
            FindPath(startNode, goalNode, new List<AStarRules>(), maxSteps);
        }

        public void FindPath(AStarNode startNode, AStarNode goalNode, AStarRules rules, int maxSteps)
        {
            FindPath(startNode, goalNode, new List<AStarRules> { rules }, maxSteps);
        }

        /// <summary>
        /// Expands the open node with the lowest TotalCost until the goal is taken, the open set
        /// runs out or maxSteps nodes have been expanded. The rules drop successors they reject.
        /// </summary>
        public void FindPath(AStarNode startNode, AStarNode goalNode, List<AStarRules> rules, int maxSteps = int.MaxValue)
        {
            Solution = new ArrayList();
            List<AStarNode> open = new List<AStarNode> { startNode };
            List<AStarNode> closed = new List<AStarNode>();
            ArrayList successors = new ArrayList();

            for (int step = 0; step < maxSteps && open.Count > 0; step++)
            {
                AStarNode node = open[0];
                foreach (AStarNode candidate in open)
                {
                    if (candidate.TotalCost < node.TotalCost)
                        node = candidate;
                }
                open.Remove(node);

                if (node.IsSameState(goalNode))
                {
                    for (AStarNode n = node; n != null; n = n.Parent)
                        Solution.Insert(0, n);
                    return;
                }

                node.GetSuccessors(successors);
                foreach (AStarRules rule in rules)
                    rule.EnforceRules(successors, node);

                foreach (AStarNode successor in successors)
                {
                    AStarNode inOpen = open.Find(n => n.IsSameState(successor));
                    if (inOpen != null && inOpen.TotalCost <= successor.TotalCost)
                        continue;
                    AStarNode inClosed = closed.Find(n => n.IsSameState(successor));
                    if (inClosed != null && inClosed.TotalCost <= successor.TotalCost)
                        continue;

                    open.Remove(inOpen);
                    closed.Remove(inClosed);
                    open.Add(successor);
                }
                closed.Add(node);
            }
        }
    }
}
