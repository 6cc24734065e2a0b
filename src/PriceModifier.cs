/*
 * One price adjustment from a perk: a value that PriceAdjuster sums with the others, and a reason
 * text.
 */
using UnityEngine;
using Defiance;

namespace Archmage
{
    public class PriceModifier
    {
        public float value;
        public string reason;

        public PriceModifier(float value, string reason)
        {
            this.value = value;
            this.reason = reason;
        }
    }
}
