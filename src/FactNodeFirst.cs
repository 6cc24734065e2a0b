using System.Linq;

namespace Archmage
{
    /// <summary>
    /// Takes the first item of a list node; true only when that item is not null.
    /// </summary>
    public class FactNodeFirst<T> : FactNodeSingle<T>
    {
        protected FactNodeList<T> previous;
        /// <summary>
        /// Outputs the first values if one is present.
        /// </summary>
        public override T Value => previous.Values.FirstOrDefault();
        public FactNodeFirst(FactNodeList<T> previous)
        {
            this.previous = previous;
        }
        protected override bool EvaluateSelf()
        {
            // Also false when the list is empty.
            return previous.Values.Any() && Value != null;
        }
        protected override FactNode GetPrevious()
        {
            return previous;
        }
    }
}
