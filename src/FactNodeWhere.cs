/*
 * A list node that keeps the previous list's items meeting the condition, refiltering on each read
 * of Values; it is true only if some item passes, e.g. items 1, 2, 3 with x > 2 give [3].
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Archmage
{
    public class FactNodeWhere<T> : FactNodeList<T>
    {
        Func<T, bool> condition;
        FactNode<T> previous;
        public FactNodeWhere(FactNode<T> previous, Func<T, bool> condition)
        {
            this.condition = condition;
            this.previous = previous;
        }
        public override List<T> Values => previous.Values.Where(x => condition.Invoke(x)).ToList();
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
