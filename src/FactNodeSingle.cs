/*
 * Base for nodes that yield one value, with builders that append the next link to a chain. And,
 * AndIs, AndNot and Access each build a new node with this one as its previous link, while Values
 * throws because a single node has no list. Get evaluates the whole chain from the source up and
 * returns default when any link is false, whereas ThenGet copies Value out without evaluating.
 */
using System;
using System.Collections.Generic;
using Defiance;

namespace Archmage
{
    public abstract class FactNodeSingle<OUT> : FactNode<OUT>
    {
        /// <summary>
        /// For <see cref="FactNodeSingle{OUT}"/>, this method just throws a not-implemented-exception.
        /// </summary>
        public override List<OUT> Values => throw new NotImplementedException();
        #region Easy accessors
        public FactNodeAndLamda<OUT> And(Func<OUT, bool> expression)
        {
            return new FactNodeAndLamda<OUT>(this, expression);
        }
        public FactNodeAndLamda<OUT> And(Func<OUT, bool?> expression)
        {
            // This form treats a null result from the expression as false.
            return new FactNodeAndLamda<OUT>(this, expression, false);
        }
        public FactNodeAndIs<OUT> AndIs(OUT expectedValue)
        {
            return new FactNodeAndIs<OUT>(this, expectedValue);
        }
        public FactNodeAndNot<OUT> AndNot(OUT expectedValue)
        {
            return new FactNodeAndNot<OUT>(this, expectedValue);
        }
        public FactNodeSelectSingle<OUT, T> Access<T>(Func<OUT, T> query)
        {
            return new FactNodeSelectSingle<OUT, T>(this, query);
        }
        public FactCheckOutput<OUT> ThenGet(out OUT result)
        {
            result = this.Value;
            return new FactCheckOutput<OUT>(this);
        }
        public OUT Get()
        {
            if (Evaluate() == false)
            {
                return default;
            }
            return Value;
        }
        #endregion
    }
}
