/*
 * A list node that passes the previous list through unchanged and is true when it holds the
 * element, using List.Contains and so the element type's default equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Archmage
{
    public class FactNodeContains<T> : FactNodeList<T>
    {
        T element;
        FactNode<T> previous;
        public FactNodeContains(FactNodeList<T> previous, T element)
        {
            this.element = element;
            this.previous = previous;
        }
        public override List<T> Values => previous.Values;
        protected override bool EvaluateSelf()
        {
            return this.Values.Contains(element);
        }
        protected override FactNode GetPrevious()
        {
            return previous;
        }
    }
}
