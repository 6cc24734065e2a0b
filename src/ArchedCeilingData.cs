/*
 * Holds a vertical offset that DunGen sets on the holder object of an arched ceiling.
 */
using UnityEngine;

namespace Archmage
{
    public class ArchedCeilingData : MonoBehaviour
    {
        public float yOffsetToHeighestPointOnArch { get; set; }
    }
}
