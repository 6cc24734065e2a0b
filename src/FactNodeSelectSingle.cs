/*
 * A single-value node that applies the query to the previous node's value on each read and is true
 * when the result is not null; Get reads Value twice, once while evaluating and once to return it.
 */
using System;

namespace Archmage
{
    public class FactNodeSelectSingle<IN, OUT> : FactNodeSingle<OUT>
    {
        Func<IN, OUT> query;
        FactNode<IN> previous;
        public FactNodeSelectSingle(FactNodeSingle<IN> previous, Func<IN, OUT> query)
        {
            this.query = query;
            this.previous = previous;
        }
        public override OUT Value => query.Invoke(previous.Value);
        protected override bool EvaluateSelf()
        {
            return Value != null;
        }
        protected override FactNode GetPrevious()
        {
            return previous;
        }
    }
}
