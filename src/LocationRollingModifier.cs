/*
 * Two timed location modifiers: a rolling one that pays its magnitude each time accumulated active
 * time crosses a multiple of its activation interval, and a static one that holds a fixed
 * magnitude until its duration runs out. Each keeps its own timeActive, advanced only by the call
 * that takes elapsed time, and the duration defaults to infinity so it never expires unless one is
 * given.
 */
using UnityEngine;

namespace Archmage
{
    public class LocationRollingModifier
    {
        public float magnitude;
        public float duration;
        public float timeActive;
        public float activationInterval;

        public LocationRollingModifier()
        {

        }

        public LocationRollingModifier(float magnitude, float activationInterval, float duration = Mathf.Infinity)
        {
            this.magnitude = magnitude;
            this.duration = duration;
            this.activationInterval = activationInterval;
        }

        public float GetMagnitudeForTime(float timePassed)
        {
            float totalMagnitude = 0;
            // Next interval boundary after the current time; e.g. timeActive 2.5 with interval 1
            // gives 2.5 - 0.5 + 1 = 3.
            float nextInterval = this.timeActive - (this.timeActive % this.activationInterval) + this.activationInterval;
            this.timeActive += timePassed;

            // If next interval passed, include that into the total magnitude
            while (this.timeActive >= nextInterval)
            {
                // One payout per boundary crossed in this call; e.g. advancing 2.0 from 2.5
                // reaches 4.5, crossing 3 and 4, so twice the magnitude is returned.
                totalMagnitude += this.magnitude;
                nextInterval += this.activationInterval;
            }

            return totalMagnitude;
        }

        /// <summary>Whether this modifier has expired.</summary>
        public bool ShouldExpire() => this.timeActive >= this.duration;
    }

    public class LocationStaticModifier
    {
        public float magnitude;
        public float duration;
        public float timeActive;

        public LocationStaticModifier()
        {

        }

        public LocationStaticModifier(float magnitude, float duration = Mathf.Infinity)
        {
            this.magnitude = magnitude;
            this.duration = duration;
        }

        /// <summary>Whether this modifier has expired.</summary>
        public bool PassTimeAndCheckExpired(float time)
        {
            // Time is added before the check, so the call that reaches the duration itself reports
            // expiry.
            this.timeActive += time;
            return this.timeActive >= this.duration;
        }
    }
}
