/*
 * Inverts the containment test, so the node is true when the list lacks the element.
 */
namespace Archmage
{
    public class FactNodeIsMissing<T> : FactNodeContains<T>
    {
        public FactNodeIsMissing(FactNodeList<T> previous, T element) : base(previous, element)
        {
        }
        protected override bool EvaluateSelf()
        {
            return base.EvaluateSelf() == false;
        }
    }
}
