using System;
using System.Collections.Generic;
using System.Linq;
using Archmage.GameSaveSystems;
using UnityEngine;
using Defiance;
using SquirrelNoise5;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using System.Diagnostics;
using Archmage.NPCs;

namespace Archmage.TimelineSystem
{
    /// <summary>
    /// Static registry that gives characters schedule nodes from timelines grouped by job.
    /// </summary>
    public class Timelines
    {
        /// <summary>
        /// Used for developers for testing.
        /// </summary>
        static List<Timeline> fakeList = new();

        /// <summary>
        /// Cache job timelines
        /// </summary>
        static Dictionary<JobType, List<Timeline>> jobList = new();

        /// <summary>
        /// Created on first use from the player seed and kept until Dispose, so results stay steady
        /// per save.
        /// </summary>
        static RandomSquirrelNoise r;

        public static void Test()
        {
            TestInternal().DLogMultithreadedExceptions();
        }

        public static async Task TestInternal()
        {
            UnityEngine.Debug.Log("How many Characters do I have? " + Characters.instance.characters.Count);
            var watch = Stopwatch.StartNew();

            int i = 0;
            for (; i < 100; i++)
            {
                var node = GetNodeAt(Characters.GetCharacterById(i), Game.Instance.Now);
            }
            watch.Stop();

            UnityEngine.Debug.Log("Checking " + i + " timelines (Proc-Gen) took: " + watch.ElapsedMilliseconds);
        }

        /// <summary>
        /// Take note, if no timeline is made with your job type, it'll default to None
        /// </summary>
        /// <param name="job"></param>
        /// <returns></returns>
        static List<Timeline> GetTimelinesByJob(Job job)
        {
            // Jobs without any timeline fall back to the None job list, which may also be empty.
            var list = GetTimelinesByJobCache(job.JobType);
            if (list.Count == 0)
            {
                list = GetTimelinesByJobCache(JobType.None);
            }

            return list;
        }

        /// <summary>
        /// Caches the list on first request; timelines added afterwards do not reach an already
        /// cached job.
        /// </summary>
        static List<Timeline> GetTimelinesByJobCache(JobType job)
        {
            if (jobList.TryGetValue(job, out var result))
            {
                return result;
            }

            var newList = new List<Timeline>();
            foreach (var timeline in fakeList)
            {
                if (timeline.ForJobs.Contains((int)job))
                {
                    newList.Add(timeline);
                }
            }
            jobList.Add(job, newList);

            return newList;
        }

        public static TimelineNode GetNode(Character character)
        {
            return GetNodeAt(character, Game.Instance.Now);
        }

        /// <summary>
        /// Returns null for characters without a job; the choice of timeline is seeded by character
        /// id.
        /// </summary>
        public static TimelineNode GetNodeAt(Character character, WorldDate time)
        {
            if (r == null)
            {
                r = new RandomSquirrelNoise(Game.Instance.player.Seed);
            }

            if (character.Job == null)
            {
                return null;
            }

            var timelines = GetTimelinesByJob(character.Job);
            if (timelines.Count == 0)
            {
                return null;
            }

            var timeline = timelines.ChooseOne(r, character.characterId, 1);
            var node = timeline.GetNode(r, character, time);
            // Uses the workplace's town if there is one, else the hometown.
            var town = character.Job.workplace?.town ?? character.Hometown;

            // A Home location (180) skips the check; otherwise a building type missing from the town
            // sends the character gambling at the Inn (190), on a clone so the shared node is untouched.
            if (node != null && node.Location != (int)BuildingType.Home && town.Buildings.None(x => (int)x.buildingType == node.Location))
            {
                /* Default Node to Casino if No Futher Options Are Available for the Current Node */
                node = node.Clone();
                node.Location = (int)BuildingType.Inn;
                node.Action = "gambling";
            }

            return node;
        }

        /// <summary>
        /// Brand spankin' new timelines will cause you to have a bad time since we loop through jobTimelines. They are referenced prior to runtime.
        /// </summary>
        /// <param name="timeline"></param>
        public static void AddTimelineOption(Timeline timeline)
        {
            fakeList.Add(timeline);
        }

        /// <summary>
        /// This is running through every character you have (expensive)
        /// </summary>
        /// <param name="locationId"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        public static List<Character> GetAllCharactersAt(int locationId, WorldDate time)
        {
            List<Character> result = new ();

            foreach (var character in Characters.instance.characters)
            {
                var characterNode = GetNodeAt(character, time);
                if (characterNode != null && characterNode.Location == locationId)
                {
                    result.Add(character);
                }
            }

            return result;
        }

        /// <summary>
        /// Should be called when you're done. Refresh timelines to reseed them / clear ram.
        /// </summary>
        public static void Dispose()
        {
            fakeList.Clear();
            jobList.Clear();
            r = null;
        }
    }
}
