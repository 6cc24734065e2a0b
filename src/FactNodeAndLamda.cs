/*
 * A chain node that passes the previous node's value through unchanged and tests it with a
 * predicate.
 */
using System;

namespace Archmage
{
    public class FactNodeAndLamda<T> : FactNodeSingle<T>
    {
        Func<T, bool> condition;
        FactNode<T> previous;
        public FactNodeAndLamda(FactNode<T> previous, Func<T, bool> condition)
        {
            this.condition = condition;
            this.previous = previous;
        }
        /// <summary>
        /// Wraps a nullable-result predicate into a plain one: a null result, or a null predicate,
        /// yields defaultNullResult, so a predicate returning null with the default false makes the
        /// node false.
        /// </summary>
        public FactNodeAndLamda(FactNode<T> previous, Func<T, bool?> condition, bool defaultNullResult = false)
        {
            this.condition = (value) =>
            {
                bool? lastValue = condition?.Invoke(value);
                if (lastValue.HasValue == false)
                {
                    return defaultNullResult;
                }
                return lastValue.Value;
            };
            this.previous = previous;
        }
        public override T Value => previous.Value;
        protected override bool EvaluateSelf()
        {
            // With no predicate set, the node counts as true.
            return condition?.Invoke(Value) ?? true;
        }
        protected override FactNode GetPrevious()
        {
            return previous;
        }
    }
}
