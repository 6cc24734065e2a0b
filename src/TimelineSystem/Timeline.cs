using System;
using System.Linq;
using Archmage.NPCs;
using Defiance;
using SquirrelNoise5;
using UnityEngine;

namespace Archmage.TimelineSystem
{
    [System.Serializable]
    public class Timeline
    {
        public string Guid;
        /// <summary>
        /// Follow JobType Enum Indices here when creating an array as long as it's not None for jobList
        /// </summary>
        public int[] ForJobs;
        public int MustStartDayOfWeek;// If this is set to non-negative it's an indicator that the day of the week matters. 0 is sunday, 1 is monday...

        /// <summary>
        /// Each item in this array is one repeated cycle.
        /// </summary>
        [SerializeField]
        public TimelineDay[] Days;

        /// <summary>
        /// Picks the node active at the given time: a per-character day offset selects the day in
        /// the cycle, then the last node whose Hour is not after the current hour.
        /// </summary>
        public TimelineNode GetNode(RandomSquirrelNoise random, Character character, WorldDate time)
        {
            var randomStart = 1;

            var day = time.PureDays;

            // Anchors the cycle to the given weekday and, for timelines of two weeks or more, adds
            // a seeded whole-week offset per character.
            if (MustStartDayOfWeek != -1)
            {
                // it does matter about the specific day
                // So now starting date will == that.
                randomStart = MustStartDayOfWeek;

                var totalDays = GetTotalDays();
                /*
                Example: Days is 15 Days, but our starting point will be tuesday.
                so days 3 - 17 will look like the first week. days 18 - 33 will look the second week.
                */
                if (totalDays >= WorldDate.daysPerWeek)
                {
                    // get how many complete weeks are in this timeline.
                    var totalWeeks = totalDays / WorldDate.daysPerWeek;

                    // get the repeat number. so for totalWeeks = 2, our options will be 0 (we don't want one) or 1. 
                    int repeat = random.Random(totalWeeks - 1, character.characterId, 2);

                    // Get the number of days from a seeded repeat in weeks.
                    randomStart += repeat * WorldDate.daysPerWeek;
                }
            }
            else
            {
                // it doesn't matter about the specific day of the week - but it might matter about
                // Day 1 vs Day 2. So we need to get a random repeat-cycle
                randomStart = random.Random(GetTotalDays() - 1, character.characterId, 2);
            }

            // Wraps the day into the cycle. Example: 15 days, day 40, start 3 gives 37 % 15 = 7.
            var selectedDay = (day - randomStart) % GetTotalDays();
            // C# remainder keeps the sign, so days before the start would index negatively without
            // this.
            if (selectedDay < 0)
            {
                selectedDay += GetTotalDays();
            }

            TimelineDay seekDay = Days[selectedDay];
            TimelineNode seekNode = null;
            // Nodes must be sorted by Hour; the result is null when the first node starts after
            // the current hour.
            foreach (var n in seekDay.Nodes)
            {
                if (n.Hour > time.Hour)
                {
                    break;
                }

                seekNode = n;
            }

            return seekNode;
        }

        public int GetTotalDays()
        {
            return Days.Length;
        }
    }
}
