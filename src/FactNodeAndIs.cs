/*
 * A chain node that passes the previous node's value through unchanged and is true only when that
 * value equals the expected value, with two nulls counted as equal.
 */
using System;

namespace Archmage
{
    public class FactNodeAndIs<T> : FactNodeSingle<T>
    {
        T expectedValue;
        FactNode<T> previous;
        public FactNodeAndIs(FactNode<T> previous, T expectedValue)
        {
            this.expectedValue = expectedValue;
            this.previous = previous;
        }
        public override T Value => previous.Value;
        protected override bool EvaluateSelf()
        {
            // this solves the problem of 0 != null being true when they should be the same value
            if (Value == null && expectedValue == null)
            {
                return true;
            }
            if (Value == null)
            {
                return false;
            }
            // Equals is reached only with a non-null value, which keeps it from throwing on null.
            return Value.Equals(expectedValue);
        }
        protected override FactNode GetPrevious()
        {
            return previous;
        }
    }
}
