/*
 * A list node that maps each item of the previous list through the query, rebuilding the mapped
 * list on every read of Values. It is true only when the mapped list is non-empty, so an empty
 * source list fails the chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Archmage
{
    public class FactNodeSelect<IN, OUT> : FactNodeList<OUT>
    {
        Func<IN, OUT> selectQuery;
        FactNode<IN> previous;
        public FactNodeSelect(FactNodeList<IN> previous, Func<IN, OUT> selectQuery)
        {
            this.selectQuery = selectQuery;
            this.previous = previous;
        }
        public override List<OUT> Values => previous.Values.Select(selectQuery).ToList();
        protected override bool EvaluateSelf()
        {
            return Values.Any();
        }
        protected override FactNode GetPrevious()
        {
            return previous;
        }
    }
}
