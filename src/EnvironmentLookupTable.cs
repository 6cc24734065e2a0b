/*
 * Maps a temperature and moisture pair to a base environment using a fixed two-level table.
 * Temperature picks a row and moisture picks a column inside it, and the first match found wins.
 * If nothing matches, the result falls back to Plains. Above moisture 40 the answer never depends
 * on temperature: 40–50 is Grasslands, 50–90 is Bog and 90–100 is BodyOfWater in every row. Below
 * 40, cold rows lean to Tundra, rows from 0 upward lean to Desert, and Plains fills the band in
 * between.
 */
using System.Collections.Generic;
using Defiance;

namespace Archmage
{
    public static class EnvironmentLookupTable
    {
        /// <summary>
        /// Outer keys are ten temperature bands, with open-ended first and last bands so that any
        /// finite temperature falls in some band. Each inner dictionary holds ten moisture bands of
        /// width 10 covering 0 to 100. Neighbouring bands share their end values, such as 10
        /// closing one band and opening the next. Whether such a value lands in the lower or the
        /// upper band depends on how Between treats its ends and on the order the dictionaries
        /// enumerate. For example, temperature -25 with moisture 35 selects the -30 to -20 row and
        /// returns Plains, while temperature -35 with the same moisture returns Tundra.
        /// </summary>
        static Dictionary<Range, Dictionary<Range, BaseEnvironments>> environmentLookupTable = new Dictionary<Range, Dictionary<Range, BaseEnvironments>>()
        {
            {new Range(float.NegativeInfinity,-40f), new Dictionary<Range, BaseEnvironments>()
            {
                {new Range(0f,10f), BaseEnvironments.Tundra},
                {new Range(10f,20f), BaseEnvironments.Tundra},
                {new Range(20f,30f), BaseEnvironments.Tundra},
                {new Range(30f,40f), BaseEnvironments.Tundra},
                {new Range(40f,50f), BaseEnvironments.Grasslands},
                {new Range(50f,60f), BaseEnvironments.Bog},
                {new Range(60f,70f), BaseEnvironments.Bog},
                {new Range(70f,80f), BaseEnvironments.Bog},
                {new Range(80f,90f), BaseEnvironments.Bog},
                {new Range(90f,100f), BaseEnvironments.BodyOfWater}
            }},
            {new Range(-40f,-30f), new Dictionary<Range, BaseEnvironments>()
            {
                {new Range(0f,10f), BaseEnvironments.Tundra},
                {new Range(10f,20f), BaseEnvironments.Tundra},
                {new Range(20f,30f), BaseEnvironments.Tundra},
                {new Range(30f,40f), BaseEnvironments.Tundra},
                {new Range(40f,50f), BaseEnvironments.Grasslands},
                {new Range(50f,60f), BaseEnvironments.Bog},
                {new Range(60f,70f), BaseEnvironments.Bog},
                {new Range(70f,80f), BaseEnvironments.Bog},
                {new Range(80f,90f), BaseEnvironments.Bog},
                {new Range(90f,100f), BaseEnvironments.BodyOfWater}
            }},
            {new Range(-30f,-20f), new Dictionary<Range, BaseEnvironments>()
            {
                {new Range(0f,10f), BaseEnvironments.Tundra},
                {new Range(10f,20f), BaseEnvironments.Tundra},
                {new Range(20f,30f), BaseEnvironments.Tundra},
                {new Range(30f,40f), BaseEnvironments.Plains},
                {new Range(40f,50f), BaseEnvironments.Grasslands},
                {new Range(50f,60f), BaseEnvironments.Bog},
                {new Range(60f,70f), BaseEnvironments.Bog},
                {new Range(70f,80f), BaseEnvironments.Bog},
                {new Range(80f,90f), BaseEnvironments.Bog},
                {new Range(90f,100f), BaseEnvironments.BodyOfWater}
            }},
            {new Range(-20f,-10f), new Dictionary<Range, BaseEnvironments>()
            {
                {new Range(0f,10f), BaseEnvironments.Tundra},
                {new Range(10f,20f), BaseEnvironments.Tundra},
                {new Range(20f,30f), BaseEnvironments.Plains},
                {new Range(30f,40f), BaseEnvironments.Plains},
                {new Range(40f,50f), BaseEnvironments.Grasslands},
                {new Range(50f,60f), BaseEnvironments.Bog},
                {new Range(60f,70f), BaseEnvironments.Bog},
                {new Range(70f,80f), BaseEnvironments.Bog},
                {new Range(80f,90f), BaseEnvironments.Bog},
                {new Range(90f,100f), BaseEnvironments.BodyOfWater}
            }},
            {new Range(-10f,0f), new Dictionary<Range, BaseEnvironments>()
            {
                {new Range(0f,10f), BaseEnvironments.Tundra},
                {new Range(10f,20f), BaseEnvironments.Tundra},
                {new Range(20f,30f), BaseEnvironments.Plains},
                {new Range(30f,40f), BaseEnvironments.Plains},
                {new Range(40f,50f), BaseEnvironments.Grasslands},
                {new Range(50f,60f), BaseEnvironments.Bog},
                {new Range(60f,70f), BaseEnvironments.Bog},
                {new Range(70f,80f), BaseEnvironments.Bog},
                {new Range(80f,90f), BaseEnvironments.Bog},
                {new Range(90f,100f), BaseEnvironments.BodyOfWater}
            }},
            {new Range(0f,10f), new Dictionary<Range, BaseEnvironments>()
            {
                {new Range(0f,10f), BaseEnvironments.Desert},
                {new Range(10f,20f), BaseEnvironments.Desert},
                {new Range(20f,30f), BaseEnvironments.Plains},
                {new Range(30f,40f), BaseEnvironments.Plains},
                {new Range(40f,50f), BaseEnvironments.Grasslands},
                {new Range(50f,60f), BaseEnvironments.Bog},
                {new Range(60f,70f), BaseEnvironments.Bog},
                {new Range(70f,80f), BaseEnvironments.Bog},
                {new Range(80f,90f), BaseEnvironments.Bog},
                {new Range(90f,100f), BaseEnvironments.BodyOfWater}
            }},
            {new Range(10f,20f), new Dictionary<Range, BaseEnvironments>()
            {
                {new Range(0f,10f), BaseEnvironments.Desert},
                {new Range(10f,20f), BaseEnvironments.Desert},
                {new Range(20f,30f), BaseEnvironments.Plains},
                {new Range(30f,40f), BaseEnvironments.Plains},
                {new Range(40f,50f), BaseEnvironments.Grasslands},
                {new Range(50f,60f), BaseEnvironments.Bog},
                {new Range(60f,70f), BaseEnvironments.Bog},
                {new Range(70f,80f), BaseEnvironments.Bog},
                {new Range(80f,90f), BaseEnvironments.Bog},
                {new Range(90f,100f), BaseEnvironments.BodyOfWater}
            }},
            {new Range(20f,30f), new Dictionary<Range, BaseEnvironments>()
            {
                {new Range(0f,10f), BaseEnvironments.Desert},
                {new Range(10f,20f), BaseEnvironments.Desert},
                {new Range(20f,30f), BaseEnvironments.Desert},
                {new Range(30f,40f), BaseEnvironments.Plains},
                {new Range(40f,50f), BaseEnvironments.Grasslands},
                {new Range(50f,60f), BaseEnvironments.Bog},
                {new Range(60f,70f), BaseEnvironments.Bog},
                {new Range(70f,80f), BaseEnvironments.Bog},
                {new Range(80f,90f), BaseEnvironments.Bog},
                {new Range(90f,100f), BaseEnvironments.BodyOfWater}
            }},
            {new Range(30f,40f), new Dictionary<Range, BaseEnvironments>()
            {
                {new Range(0f,10f), BaseEnvironments.Desert},
                {new Range(10f,20f), BaseEnvironments.Desert},
                {new Range(20f,30f), BaseEnvironments.Desert},
                {new Range(30f,40f), BaseEnvironments.Plains},
                {new Range(40f,50f), BaseEnvironments.Grasslands},
                {new Range(50f,60f), BaseEnvironments.Bog},
                {new Range(60f,70f), BaseEnvironments.Bog},
                {new Range(70f,80f), BaseEnvironments.Bog},
                {new Range(80f,90f), BaseEnvironments.Bog},
                {new Range(90f,100f), BaseEnvironments.BodyOfWater}
            }},
            {new Range(40f,float.PositiveInfinity), new Dictionary<Range, BaseEnvironments>()
            {
                {new Range(0f,10f), BaseEnvironments.Desert},
                {new Range(10f,20f), BaseEnvironments.Desert},
                {new Range(20f,30f), BaseEnvironments.Desert},
                {new Range(30f,40f), BaseEnvironments.Desert},
                {new Range(40f,50f), BaseEnvironments.Grasslands},
                {new Range(50f,60f), BaseEnvironments.Bog},
                {new Range(60f,70f), BaseEnvironments.Bog},
                {new Range(70f,80f), BaseEnvironments.Bog},
                {new Range(80f,90f), BaseEnvironments.Bog},
                {new Range(90f,100f), BaseEnvironments.BodyOfWater}
            }},
        };

        /// <summary>
        /// Linear scan that does at most ten temperature checks and ten moisture checks per call.
        /// It returns the first inner entry whose moisture band contains the value, inside the
        /// first temperature band that contains the temperature. For example, temperature 45 and
        /// moisture 25 fall in the 40 to infinity row and return Desert.
        /// </summary>
        public static BaseEnvironments LookupEnvironment(float temperature, float moisture)
        {
            foreach(var range in environmentLookupTable)
            {
                // Only a matching temperature row is searched. If its moisture loop finds nothing,
                // such as moisture 120, the outer loop goes on to the rows that follow, but those
                // rows only match on a shared boundary value.
                if(temperature.Between(range.Key.min, range.Key.max))
                {
                    foreach (var tempRange in range.Value)
                    {
                        if (moisture.Between(tempRange.Key.min, tempRange.Key.max))
                            return tempRange.Value;
                    }
                }
            }

            // Reached when no row and column pair matches, for example when moisture is below 0 or
            // above 100, or when the temperature is NaN, assuming Between rejects those values.
            return BaseEnvironments.Plains;
        }
    }
}
