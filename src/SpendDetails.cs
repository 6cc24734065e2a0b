namespace Archmage
{
    /// <summary>
    /// Used for tracking currency spend amounts
    /// </summary>
    public class SpendDetails
    {
        public SpendReason reason;
        public ISpendItem item;

        /// <summary>
        /// Spend items give their own text for tracking records.
        /// </summary>
        public interface ISpendItem
        {
            string ToTrackingFriendlyString();
        }
    }
}
