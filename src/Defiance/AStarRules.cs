using System.Collections;
using System.Collections.Generic;
using Defiance;

/*
 * AStar Rule Implementations
 * Some base rules you can use to select who can be selected by your AI
 */

namespace Defiance
{
    // Use AStarRules to pick whether selected neighbors are acceptable or not

    public abstract class AStarRules
    {
        // Adding a new rule will affect the paths generatd by your AI, simply by not allowing certain nodes at all to be part of the potential paths
        public abstract bool IsValid(object node, object currentNode);

        /// <summary>
        /// Failing nodes are gathered first and removed afterwards, because removing from an
        /// ArrayList inside its own foreach throws InvalidOperationException.
        /// </summary>
        public void EnforceRules(ArrayList neighbors, object currentNode)
        {
            List<object> removeNodes = new List<object>();
            foreach (object o in neighbors) {
                if (IsValid(o, currentNode) == false) {
                    removeNodes.Add(o);
                }
            }

            foreach (object o in removeNodes) {
                neighbors.Remove(o);
            }
        }
    }

    public class DefaultRules : AStarRules
    {
        /// <summary>
        /// Accepts every node, so EnforceRules leaves the neighbour list unchanged.
        /// </summary>
        public override bool IsValid(object node, object source)
        {
            return true;
        }
    }
}
