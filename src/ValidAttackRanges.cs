/*
 * Lists fixed grid positions as Vector3 sets, with x from 0 to 4, y from 0 to 2 and z at 0 or 1.
 * Three sets fix y at 0, 1 or 2 and span both z values, while two sets fix z at 0 or 1 and span
 * all three y values. The three y sets together and the two z sets together each cover the same 30
 * points.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
    public sealed class ValidAttackRanges
    {
        /// <summary>
        /// The =&gt; getter builds a new list on every read, so a caller may add to or remove from
        /// the result without changing what later reads return; all ten points here have y 0.
        /// </summary>
        public static List<Vector3> FrontRow => new List<Vector3>
        {
            new Vector3(0, 0, 0),
            new Vector3(1, 0, 0),
            new Vector3(2, 0, 0),
            new Vector3(3, 0, 0),
            new Vector3(4, 0, 0),
            new Vector3(0, 0, 1),
            new Vector3(1, 0, 1),
            new Vector3(2, 0, 1),
            new Vector3(3, 0, 1),
            new Vector3(4, 0, 1),
        };

        /// <summary>
        /// Ten points at y 1, five with z 0 and five with z 1.
        /// </summary>
        public static List<Vector3> MiddleRow => new List<Vector3>
        {
            new Vector3(0, 1, 0),
            new Vector3(1, 1, 0),
            new Vector3(2, 1, 0),
            new Vector3(3, 1, 0),
            new Vector3(4, 1, 0),
            new Vector3(0, 1, 1),
            new Vector3(1, 1, 1),
            new Vector3(2, 1, 1),
            new Vector3(3, 1, 1),
            new Vector3(4, 1, 1),
        };

        /// <summary>
        /// Ten points at y 2, matching the last five of Ground and of Air.
        /// </summary>
        public static List<Vector3> BackRow => new List<Vector3>
        {
            new Vector3(0, 2, 0),
            new Vector3(1, 2, 0),
            new Vector3(2, 2, 0),
            new Vector3(3, 2, 0),
            new Vector3(4, 2, 0),
            new Vector3(0, 2, 1),
            new Vector3(1, 2, 1),
            new Vector3(2, 2, 1),
            new Vector3(3, 2, 1),
            new Vector3(4, 2, 1),
        };

        /// <summary>
        /// Fifteen points at z 0, in three groups of five by y; its first five match the z 0 half
        /// of FrontRow.
        /// </summary>
        public static List<Vector3> Ground => new List<Vector3>
        {
            new Vector3(0, 0, 0),
            new Vector3(1, 0, 0),
            new Vector3(2, 0, 0),
            new Vector3(3, 0, 0),
            new Vector3(4, 0, 0),

            new Vector3(0, 1, 0),
            new Vector3(1, 1, 0),
            new Vector3(2, 1, 0),
            new Vector3(3, 1, 0),
            new Vector3(4, 1, 0),

            new Vector3(0, 2, 0),
            new Vector3(1, 2, 0),
            new Vector3(2, 2, 0),
            new Vector3(3, 2, 0),
            new Vector3(4, 2, 0),
        };

        /// <summary>
        /// Fifteen points at z 1, the same x and y pairs as Ground.
        /// </summary>
        public static List<Vector3> Air => new List<Vector3>
        {
            new Vector3(0, 0, 1),
            new Vector3(1, 0, 1),
            new Vector3(2, 0, 1),
            new Vector3(3, 0, 1),
            new Vector3(4, 0, 1),

            new Vector3(0, 1, 1),
            new Vector3(1, 1, 1),
            new Vector3(2, 1, 1),
            new Vector3(3, 1, 1),
            new Vector3(4, 1, 1),

            new Vector3(0, 2, 1),
            new Vector3(1, 2, 1),
            new Vector3(2, 2, 1),
            new Vector3(3, 2, 1),
            new Vector3(4, 2, 1),
        };
    }
}
