namespace Archmage.DataStructure
{
    /// <summary>
    /// Evaluation of a system variable. System variables are immutable except by the system that controls them.
    /// </summary>
    public class EvaluateSystemVariable : EvaluateValue
    {
        /// <summary>
        /// There is no GetEvaluatedValue override, so evaluation falls back to the base and yields
        /// null.
        /// </summary>
        public EvaluateSystemVariable(Trigger trigger) : base(trigger) {
            
        }

    }
}
