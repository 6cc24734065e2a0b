using UnityEngine;

namespace Archmage
{
    /// <summary>
    /// This is an object when you need to show an attribute that has a min and max value and previous + new value.
    /// </summary>
    /// 
    /// WARNING: This payload is deprecated and has been rendered obsolete. Just pass numbers as
    /// desired to the UI and let the UI track its own min, max, and previous values.
    [System.Obsolete("Just pass along numbers as desired, and let UI track its own min, max, and previous values.")]
    public class PayloadNumberData
    {
        public int value;
        public int previousValue;
        public int minValue;
        public int maxValue;

        /// <summary>
        /// With a single value there is no change, and the range covers the full int span.
        /// </summary>
        public PayloadNumberData(int value)
        {
            this.value = value;
            this.previousValue = value;

            this.minValue = int.MinValue;
            this.maxValue = int.MaxValue;
        }

        public PayloadNumberData(int value, int previousValue, int minValue = int.MinValue, int maxValue = int.MaxValue)
        {
            this.value = value;
            this.previousValue = previousValue;
            this.minValue = minValue;
            this.maxValue = maxValue;
        }

        public int GetChange()
        {
            // For example, value 7 with previousValue 4 gives 3.
            return value - previousValue;
        }

        public float GetPercentToMax()
        {
            // For example, value 25 in the range 0 to 100 gives 0.25; the default full range
            // overflows in the int subtraction.
            return (float)(value - minValue) / (float)(maxValue - minValue);
        }
    }
}
