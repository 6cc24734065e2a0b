using UnityEngine;

namespace Archmage
{
    /// <summary>
    /// Chains a further fact lookup onto a node whose value is itself a factable.
    /// </summary>
    public static class FactNodeExtensions
    {
        /// <summary>
        /// Without facts: if(A.hasFlag("Fast"))
        /// With facts: if(Facts.that(A).has(Facts.flags).is("Fast")
        /// </summary>
        public static FactNodeHas<IN, OUT> ThatHas<IN, OUT>(this FactNodeSingle<IN> previous, BaseFact<OUT> fact) where IN : IFactable
        {
            // Use for single-value facts; list facts belong in ThatHave.
            return new FactNodeHas<IN, OUT>(previous, fact);
        }
        /// <summary>
        /// Without facts: if(A.hasFlag("Fast"))
        /// With facts: if(Facts.that(A).has(Facts.flags).is("Fast")
        /// </summary>
        public static FactNodeHave<IN, OUT> ThatHave<IN, OUT>(this FactNodeSingle<IN> previous, BaseFactList<OUT> fact) where IN : IFactable
        {
            // Use for list facts; the value of the previous node becomes the source.
            return new FactNodeHave<IN, OUT>(previous, fact);
        }
    }
}
