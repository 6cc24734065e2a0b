using System;

namespace Archmage.DataStructure
{
    /// <summary>
    /// A contract that also names the type of value the function delivers.
    /// </summary>
    public class ValueFunctionContract : Contract
    {
        public Type deliverType;

        public ValueFunctionContract()
        {
        }

        /// <summary>
        /// An optional requirement may be left out; the function then uses its fallback value.
        /// </summary>
        internal void AddRequirement<T>(string defaultName = null, int dependsOnPosition = -1, bool optional = false)
        {
            AddRequirement<T>(defaultName, dependsOnPosition, -1, optional);
        }
    }
}
