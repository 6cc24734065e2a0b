/*
 * Negates the equality test of FactNodeAndIs, so two nulls make this node false.
 */
namespace Archmage
{
    public class FactNodeAndNot<T> : FactNodeAndIs<T>
    {
        public FactNodeAndNot(FactNode<T> previous, T expectedValue) : base(previous, expectedValue)
        {
        }
        protected override bool EvaluateSelf()
        {
            return !base.EvaluateSelf();
        }
    }
}
