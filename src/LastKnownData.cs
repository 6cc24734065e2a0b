/*
 * Holds a single Location, set directly through its public field.
 */
using UnityEngine;

namespace Archmage
{
    public class LastKnownData
    {
        public Location location;
        public LastKnownData()
        {
        }
    }

}
