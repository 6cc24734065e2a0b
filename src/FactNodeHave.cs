/*
 * The list counterpart of the has-nodes, linking a chain to a list fact on a source. The
 * single-type-argument form starts from a given source; the chained form reads its source from the
 * previous node's value at construction and is invalid when that value is null. Values returns a
 * new empty list when the fact does not exist and otherwise the list from GetExisting, and the
 * node is true only if valid and the fact exists.
 */
using System.Collections.Generic;
using Defiance;

namespace Archmage
{
    public class FactNodeHaveBase<IN, OUT>: FactNodeList<OUT>
    {
        protected BaseFactList<OUT> factList;
        protected IFactable source;
        protected FactNode<IN> previous;
        protected bool isValid = true;


        public override List<OUT> Values
        {
            get
            {
                if (factList.Exists(source) == false)
                {
                    return new List<OUT>();
                }
                return factList.GetExisting(source);
            }
        }
        protected override bool EvaluateSelf()
        {
            return isValid && factList.Exists(source);
        }
        protected override FactNode GetPrevious()
        {
            return previous;
        }
    }
    public class FactNodeHave<OUT>: FactNodeHaveBase<object, OUT>
    {


        public FactNodeHave(BaseFactList<OUT> factList, IFactable source)
        {
            this.factList = factList;
            this.source = source;
            this.previous = null;
        }
    }
    public class FactNodeHave<IN, OUT> : FactNodeHaveBase<IN, OUT> where IN: IFactable
    {
        public FactNodeHave(FactNode<IN> previous, BaseFactList<OUT> factList)
        {
            this.factList = factList;
            this.previous = previous;
            this.source = previous.Value;
            if (previous.Value == null)
            {
                isValid = false;
            }
        }

        protected override bool EvaluateSelf()
        {
            // Rechecks the previous value at evaluation time, on top of the null check made in the
            // constructor.
            if (previous.Value == null)
            {
                return false;
            }
            return base.EvaluateSelf();
        }
    }
}
