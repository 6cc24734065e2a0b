using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    /// <summary>
    /// This object is the data used to build the Trade menu.
    /// </summary>
    public class WindowTradeData
    {
        /// <summary>
        /// Whether or not to display market adjustments.
        /// </summary>
        public bool displayMarketAdjustments;

        /// <summary>
        /// Set if the establishment is part of a building.
        /// </summary>
        public Building establishment;
    }
}
