/*
 * Carries movement limits, which GridSpot's passability checks hand on to the traveler.
 */
using UnityEngine;

namespace Archmage.Combat
{
    public class GridMovement
    {
        public int maxDistance;
        public bool isFlying;
    }
}
