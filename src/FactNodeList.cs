using System;
using System.Collections.Generic;

namespace Archmage
{
    /// <summary>
    /// Base for list-valued nodes; the single-value accessor throws on these.
    /// </summary>
    public abstract class FactNodeList<OUT> : FactNode<OUT>
    {
        /// <summary>
        /// For <see cref="FactNodeList{OUT}"/>, this method just throws a not-implemented-exception.
        /// </summary>
        public override OUT Value => throw new NotImplementedException();
        #region Easy accessors
        /// <summary>
        /// Creates a fact-node that evaluates true if <see cref="FactNodeList{OUT}"/> contains the specified item.
        /// </summary>
        public FactNodeContains<OUT> Contains(OUT element)
        {
            return new FactNodeContains<OUT>(this, element);
        }
        /// <summary>
        /// Creates a fact-node that evaluates true if <see cref="FactNodeList{OUT}"/> does not contain the specified item.
        /// </summary>
        public FactNodeContains<OUT> IsMissing(OUT element)
        {
            // The return type is FactNodeContains, but the object built is the negating subclass.
            return new FactNodeIsMissing<OUT>(this, element);
        }
        /// <summary>
        /// Creates a fact-node that keeps only the items of <see cref="FactNodeList{OUT}"/> that meet the condition.
        /// </summary>
        public FactNodeWhere<OUT> Where(Func<OUT, bool> condition)
        {
            return new FactNodeWhere<OUT>(this, condition);
        }
        /// <summary>
        /// Maps each item; the node is true only when the mapped list is not empty.
        /// </summary>
        public FactNodeSelect<OUT, T> Select<T>(Func<OUT, T> selectQuery)
        {
            return new FactNodeSelect<OUT, T>(this, selectQuery);
        }
        public FactNodeFirst<OUT> First()
        {
            return new FactNodeFirst<OUT>(this);
        }
        /// <summary>
        /// Counts without evaluating the chain, so a failed check still reports a count.
        /// </summary>
        public int Count => this.Values.Count;
        public FactCheckOutput<OUT> ThenGet(out List<OUT> list)
        {
            // The list is filled even when the check later evaluates false.
            list = Values;
            return new FactCheckOutput<OUT>(this);
        }
        public OUT GetFirst()
        {
            // A failed chain gives default instead of reading a list that may not exist.
            if (Evaluate() == false)
            {
                return default;
            }
            return First().Get();
        }
        /// <summary>
        /// A failed chain gives an empty list, never null.
        /// </summary>
        public List<OUT> Get()
        {
            if (Evaluate() == false)
            {
                return new List<OUT>();
            }
            return Values;
        }
        #endregion
    }
}
