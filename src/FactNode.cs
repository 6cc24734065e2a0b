using Defiance;
using System.Collections.Generic;
using System.Linq;

namespace Archmage
{
    /// <summary>
    /// Typed node: single-value nodes read Value and list nodes read Values; the other accessor
    /// throws.
    /// </summary>
    public abstract class FactNode<OUT> : FactNode
    {
        /// <summary>
        /// The output of this node.
        /// </summary>
        public abstract OUT Value { get; }
        /// <summary>
        /// The output of this node, as a list.
        /// </summary>
        public abstract List<OUT> Values { get; }
    }
    /// <summary>
    /// A node in a fact-check. They are called in an order from the source (the lowest) up to the endpoint.
    /// </summary>
    public abstract class FactNode
    {
        /// <summary>
        /// Whether this node should be considered true.
        /// </summary>
        /// <returns></returns>
        protected abstract bool EvaluateSelf();
        /// <summary>
        /// The node this is evaluated on top of, unless this is the source.
        /// </summary>
        /// <returns></returns>
        protected abstract FactNode GetPrevious();
        /// <summary>
        /// Transforms a fact node into a boolean to end a fact-check.
        /// </summary>
        /// <param name="node"></param>
        public static implicit operator bool(FactNode node)
        {
            // A null chain is treated as false and logged instead of throwing.
            if (node == null)
            {
                DLogger.Error("Node is null.", ProcessTag.Facts);
                return false;
            }
            return node.Evaluate();
        }
        /// <summary>
        /// This evaluates everything within the fact-node, down to the Source. Is what allows a BaseFact to evaluate to a boolean.
        /// </summary>
        /// <returns></returns>
        protected bool Evaluate()
        {
            // The source node has no previous node, so only its own check decides the result.
            if (GetPrevious() == null)
            {
                return EvaluateSelf();
            }
            // Earlier nodes are checked first and short-circuit, so later checks never run on a
            // failed chain.
            return GetPrevious().Evaluate() && EvaluateSelf();
        }
    }
}
