/*
 * Describes the route between two locations for text generation, exposing direction, hex distance,
 * travel time in several units and distance in miles as properties, tagged "route" through
 * ContextTags. Every time-based property is recomputed on each read from the game's travel-minute
 * calculation and converted with the WorldDate constants; nothing is cached.
 */
using Defiance;
using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
    public class LocationDifference: ITextGenContext
    {
        private Location origin;
        private Location destination;

        public LocationDifference(Location origin, Location destination)
        {
            this.origin = origin;
            this.destination = destination;
        }

        /// <summary>Is same exact location. e.g. the top-level town or minor location</summary>
        public bool IsSameLocation() => origin == destination;

        /// <summary>Is the same top-level location. e.g. both town core and outlying suburb of same town</summary>
        public bool IsSameTopLevelLocation() => origin.GetTopLevelLocation() == destination.GetTopLevelLocation();

        public string direction => origin.DirectionTo(destination);
        public int distanceInHexes => origin.DistanceTo(destination);

        public ulong distanceInMinutes => GetDistanceInMinutes();
        /// <summary>
        /// Rounded to the nearest whole hour; the day-to-year values below divide the unrounded
        /// hours and then round, so a trip shorter than half a day reads as 0 days.
        /// </summary>
        public float distanceInHours => Mathf.Round(GetDistanceInHours());
        public float distanceInDays => Mathf.Round(GetDistanceInHours() / WorldDate.hoursPerDay);
        public float distanceInWeeks => Mathf.Round(GetDistanceInHours() / WorldDate.hoursPerWeek);
        public float distanceInMonths => Mathf.Round(GetDistanceInHours() / WorldDate.hoursPerMonth);
        public float distanceInYears => Mathf.Round(GetDistanceInHours() / WorldDate.hoursPerYear);

        public int distanceInMiles => (int)Defiance.utility.RoundUp(GetDistanceInDirectMiles());
        public string distance => GetDistanceDescription();

        public ulong GetDistanceInMinutes() => Game.Instance.GetTravelMinutesCommon(origin, destination);

        public float GetDistanceInHours() => (float)(GetDistanceInMinutes() / WorldDate.minutesPerHour);

        public string GetDistanceDescription()
        {
            int miles = distanceInMiles;
            // Only exactly 1 takes the singular; 0 reads "0 miles".
            if (miles == 1) return $"{miles} mile";
            else return $"{miles} miles";
        }

        public float GetDistanceInDirectMiles() => Game.Instance.GetTravelDistanceInDirectMiles(origin, destination);
        /// <summary>
        /// Builds a new list on every access.
        /// </summary>
        public List<string> ContextTags => new List<string>() { "route" };
    }
}
