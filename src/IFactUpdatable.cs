/*
 * Interface for facts that change on a calendar cycle, with default methods that catch a source up
 * on all its updatable facts at once. UpdateFactsIfNeccessary checks whether any boundary of this
 * fact's own cycle has passed since the source's factsLastUpdated date; if so, it counts for each
 * distinct cycle among the source's registered facts how many boundaries fall between that date
 * and now, stamps the source as updated now, and calls each fact's Update that many times.
 * Register and Deregister add or remove this fact from the source's list.
 */
using Defiance;
using Defiance.SaveSystem;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Archmage
{
    public interface IFactUpdatable
    {
        UpdateCycle Cycle { get; }
        void Update(IFactable factable);
        public void UpdateFactsIfNeccessary(IFactable source)
        {
            if (ShouldUpdate(source))
                UpdateAllUpdatableFactsFor(source);
        }
        private bool ShouldUpdate(IFactable source)
        {
            WorldDate lastUpdated = source.Get(Facts.factsLastUpdated);
            int updateOccurrences = GetOccurrences(lastUpdated, Game.Instance.Now, Cycle);
            return updateOccurrences > 0;
        }

        private void UpdateAllUpdatableFactsFor(IFactable source)
        {
            WorldDate lastProcessed = source.Get(Facts.factsLastUpdated);
            List<IFactUpdatable> updatableFacts = source.Get(Facts.updatableFacts);
            // Occurrences are computed once per distinct cycle rather than once per fact.
            List<UpdateCycle> distinctCycles = updatableFacts.Select(x => x.Cycle).Distinct().ToList();
            Dictionary<UpdateCycle, int> occurrences = new Dictionary<UpdateCycle, int>();

            foreach (UpdateCycle testCycle in distinctCycles)
            {
                occurrences[testCycle] = GetOccurrences(lastProcessed, Game.Instance.Now, testCycle);
            }
            // The timestamp is written before any Update runs, and the counts computed above are
            // the ones used.
            source.Set(Facts.factsLastUpdated, Game.Instance.Now);

            foreach (IFactUpdatable updatableFact in updatableFacts)
            {
                // Every fact's cycle is present as a key, since the keys were built from this same
                // list.
                int occur = occurrences[updatableFact.Cycle];
                for (int i = 0; i < occur; i++)
                {
                    updatableFact.Update(source);
                }
            }
        }

        public void RegisterUpdatableFact(IFactable factable)
        {
            List<IFactUpdatable> updatableFacts = factable.Get(Facts.updatableFacts);
            // Registering twice has no effect; the list holds each fact at most once as judged by
            // Contains.
            if (updatableFacts.Contains(this)) return;
            updatableFacts.Add(this);
        }
        public void DeregisterUpdatableFact(IFactable factable)
        {
            var updatableFacts = factable.Get(Facts.updatableFacts);
            updatableFacts.Remove(this);
        }
        private int GetOccurrences(WorldDate start, WorldDate end, UpdateCycle cycle)
        {
            WorldDate firstIteration;
            switch (cycle)
            {
                case UpdateCycle.EveryMonth:
                    // Counting starts from day 1 of the start's month and steps daysPerMonth days;
                    // a start on day 15 of month 3 does not count day 1 of month 3, which lies
                    // before the start, but counts the next step and each later one up to the end.
                    firstIteration = new WorldDate(start.Year, start.Month, 1);
                    return GetOccurrences(start, end, firstIteration, WorldDate.daysPerMonth);
                case UpdateCycle.EveryYear:
                    firstIteration = new WorldDate(start.Year, 1, 1);
                    return GetOccurrences(start, end, firstIteration, WorldDate.daysPerYear);
                default:
                    // An undefined cycle logs an error and yields zero, so facts with that cycle
                    // are never updated.
                    DLogger.Error(579, $"Attempted to generate occurrences for an undefined update cycle: {cycle}", ProcessTag.Data);
                    return 0;
            }
        }

        private int GetOccurrences(WorldDate start, WorldDate end, WorldDate firstIteration, int days)
        {
            WorldDate next = new WorldDate(firstIteration);
            int occurrences = 0;
            // Steps forward until past the end, counting only candidate dates that fall between
            // start and end.
            utility.While(() => next <= end,
                () =>
                {
                    if (next.Between(start, end))
                        occurrences++;
                    next.AddDays(days);
                });
            return occurrences;
        }
    }
}
