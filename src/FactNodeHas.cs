/*
 * Links a fact chain to a single-valued fact on a source. FactNodeHas with one type argument
 * starts a chain from a given source; the chained form takes its source from the previous node's
 * value at construction. Both mark the node invalid when handed a list fact, and the chained form
 * also when the previous value is null. The node is true only if valid and the fact exists on the
 * source, and Value returns default instead of calling Get when the fact is absent.
 */
using Defiance;

namespace Archmage
{
    public abstract class FactNodeHasBase<IN, OUT> : FactNodeSingle<OUT>
    {
        protected BaseFact<OUT> fact;
        protected IFactable source;
        protected FactNode<IN> previous;
        protected bool isValid = true;

        public override OUT Value
        {
            get
            {
                if (fact.Exists(source) == false)
                {
                    return default;
                }
                return fact.Get(source);
            }
        }
        protected override bool EvaluateSelf()
        {
            return isValid && fact.Exists(source);
        }
        protected override FactNode GetPrevious()
        {
            return previous;
        }
    }
    public class FactNodeHas<OUT> : FactNodeHasBase<object, OUT>
    {
        public FactNodeHas(BaseFact<OUT> fact, IFactable source)
        {
            if (fact is BaseFactList<OUT>)
            {
                DLogger.Error("Attempting to use Facts.Has() on a fact-list. Try using Facts.Have() instead.", ProcessTag.Facts);
                isValid = false;
            }
            this.fact = fact;
            this.source = source;
            this.previous = null;
        }
    }
    public class FactNodeHas<IN, OUT> : FactNodeHasBase<IN, OUT> where IN: IFactable
    {
        public FactNodeHas(FactNode<IN> previous, BaseFact<OUT> fact)
        {
            if (fact is BaseFactList<OUT>)
            {
                DLogger.Error("Attempting to use Facts.Has() on a fact-list. Try using Facts.Have() instead.", ProcessTag.Facts);
                isValid = false;
            }
            this.fact = fact;
            this.previous = previous;
            // The source is read once here, so later changes to the previous node's value are not
            // followed.
            this.source = previous.Value;
            if (previous.Value == null)
            {
                isValid = false;
            }
        }
    }
}
