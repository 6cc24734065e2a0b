/*
 * Defines the contract for anything the history simulation drives. It combines facts, saving and
 * text-generation context, and its default members forward to a SimulatableObject stored as a
 * fact. Implementers such as GreatPerson can replace History, GetStatGoals or OnProcessHistGen
 * with their own members, and the default methods then use those. The extension methods give
 * access to the SimulatableObject's timing and milestone data; through ?. they yield null, or do
 * nothing, when the object is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Defiance;

namespace Archmage
{
    public interface ISimulatable : IFactable, Defiance.SaveSystem.ISaveable, ITextGenContext
    {
        public SimulatableObject SimulatableObject
        {
            get
            {
                return this.Get<SimulatableObject>(Facts.simulatable);
            }
        }

        public Dictionary<string, int> StatBlackboard
        {
            get
            {
                // This returns null when the object has no SimulatableObject; the same holds for
                // History below.
                return SimulatableObject?.StatBlackboard;
            }
        }

        public List<SimEvent> History
        {
            get
            {
                return SimulatableObject?.History;
            }
        }

        public void OnPlayerVisit(Random random, WorldDateDifference time) { }

        /// <summary>
        /// Called on the player's first visit.
        /// </summary>
        public void OnPlayerFirstVisit() { }

        public void OnPlayerNearby(WorldDateDifference time) { }

        public void OnProcessHistGen(Random random, WorldDateDifference time) { }

        /// <summary>
        /// With the default History and no SimulatableObject, History is null and Add throws a
        /// NullReferenceException.
        /// </summary>
        public void RecordInHistory(SimEvent simEvent)
        {
            History.Add(simEvent);
        }

        /// <summary>
        /// The default has no goals, so ChooseAction falls straight back to a random choice.
        /// </summary>
        public Dictionary<string, int> GetStatGoals() { return new Dictionary<string, int>(); }

        /// <summary>
        /// Goals are tried in ascending order of their values, and for each one the first action
        /// tagged with that stat is returned. With goals {power: 2, wealth: 5}, it returns the
        /// first action tagged "power", otherwise the first tagged "wealth", otherwise a random
        /// action.
        /// </summary>
        public HistAction ChooseAction(List<HistAction> actions)
        {
            var goals = GetStatGoals();
            if (goals.Any())
            {
                foreach (var stat in goals.Keys.OrderBy(stat => goals[stat]).ToList())
                {
                    foreach (var a in actions)
                    {
                        if (a.tags.Contains(stat))
                        {
                            return a;
                        }
                    }
                }
            }

            return actions.ChooseOne();
        }

        public List<string> GetRequiredTags();
    }

    public static class SimulatableExtensions
    {
        public static void Simulate(this ISimulatable simulatable, System.Random random, SimContext context)
        {
            simulatable.SimulatableObject?.Simulate(random, context);
        }

        public static WorldDateDifference GetTimeSinceVisited(this ISimulatable simulatable)
        {
            return simulatable.SimulatableObject?.TimeSinceVisited;
        }

        public static WorldDateDifference GetTimeSinceProcessed(this ISimulatable simulatable)
        {
            return simulatable.SimulatableObject?.TimeSinceProcessed;
        }

        public static WorldDate GetLastVisited(this ISimulatable simulatable)
        {
            return simulatable.SimulatableObject?.LastVisited;
        }

        public static List<SimEvent> GetHistory(this ISimulatable simulatable)
        {
            return simulatable.History;
        }

        public static void AddMilestone(this ISimulatable simulatable, Milestone milestone)
        {
            simulatable.SimulatableObject?.milestones.Add(milestone);
        }

        public static void RemoveMilestone(this ISimulatable simulatable, Milestone milestone)
        {
            simulatable.SimulatableObject?.milestones.Remove(milestone);
        }

        public static List<Milestone> GetMilestones(this ISimulatable simulatable, System.Random random)
        {
            return simulatable.SimulatableObject?.GetMilestones(random);
        }

        /// <summary>
        /// The cast is needed because a default interface member such as SimulatableObject can only
        /// be reached through the interface type, not through the class.
        /// </summary>
        public static void ProcessMilestones(this Player player)
        {
            ((ISimulatable)player).SimulatableObject?.ProcessPlayerMilestones();
        }
    }
}
