/*
 * Chooses which learnable skills a character favours and sets stat values through the supplied
 * StatsManager and random source. A caller first runs SelectStatSpread, or DetermineStatSpread for
 * a character that already has stats, to fill the primary and secondary lists, then
 * AllocateBaseStats or AllocateAdditionalStats, which read them; each spread call replaces the
 * previous lists. SelectStatSpread takes primary from the job's key skill, else from the top stat
 * of the first close relative with stats, else at random, and takes secondary from that relative's
 * top stats, topped up at random to three.
 */
using System.Collections.Generic;
using UnityEngine;
using Archmage.Stats;
using System.Linq;
using Defiance;

namespace Archmage
{
    public class StatGenerator
    {
        private StatsManager statsManager;
        private System.Random random;
        private List<Stat> primary = new List<Stat>();
        private List<Stat> secondary = new List<Stat>();
        /// <summary>
        /// Number of secondary stats every spread aims for.
        /// </summary>
        private static readonly int numOfSecondaryStats = 3;
        
        public StatGenerator(StatsManager statsManager, System.Random random)
        {
            this.statsManager = statsManager;
            this.random = random;
        }
        
        #region Stat Generators
        public void SelectStatSpread(Character character)
        {
            primary = new List<Stat>();
            secondary = new List<Stat>();
            DeterminePriorityFromJob(character);
            // Runs after the job step, so a job's key skill takes precedence over a relative's top
            // stat.
            DeterminePrioritiesFromCloseFamilyMembers(character,numOfSecondaryStats);
            OtherwiseRandomizePriorities(numOfSecondaryStats);
        }

        private void DeterminePriorityFromJob(Character character)
        {
            // Only a non-null job contributes its key skill as the primary stat.
            if (character.Has(Facts.job).AndNot(null))
            {
                Job job = character.Get(Facts.job);
                primary.Add(job.KeySkill);
            }
        }

        private void DeterminePrioritiesFromCloseFamilyMembers(Character character, int numOfSecondary)
        {
            var statsManager = new FamilyMembers(character)
                .WithParents()
                .WithChildren()
                .WithSiblings()
                .Where(x => x.HasStats())
                .Select(x => x.GetStats())
                .FirstOrDefault();

            // Without any parent, child or sibling that has stats, both lists are left for the
            // random step.
            if (statsManager != null)
            {
                var orderedStats = statsManager.OrderByDescending()
                    .Select(kvp => kvp.Key)
                    .ToList();

                // Relative ordered Str, Int, Dex, Wis: with no job, primary is Str and secondary
                // Int, Dex, Wis; with a job, secondary is Str, Int, Dex and the job skill is
                // primary.
                if (primary.IsEmpty())
                {
                    primary.Add(orderedStats[0]);
                    orderedStats = orderedStats.Skip(1).ToList();
                }

                for (int i = 0; i < numOfSecondary; i++)
                {
                    secondary.Add(orderedStats[i]);
                }
            }
        }

        private void OtherwiseRandomizePriorities(int numOfSecondary)
        {
            List<Stat> unassignedStats = Constants.allLearnableSkills.ToList();
            if (primary.IsEmpty())
            {
                primary.Add(unassignedStats.Take(random));
            }
            // Reached only when no relative supplied stats; the random pool first excludes
            // anything already in secondary.
            if (secondary.Count < numOfSecondary)
            {
                foreach (Stat stat in secondary)
                {
                    unassignedStats.Remove(stat);
                }
                int iterations = numOfSecondary - secondary.Count;
                for (int i = 0; i < iterations; i++)
                {
                    secondary.Add(unassignedStats.Take(random));
                }
            }
        }

        public void AllocateBaseStats()
        {
            foreach (var stat in Constants.allLearnableSkills)
            {
                (int, int) statRange;
                // Primary is checked first, so a stat in both lists gets the primary range.
                if (primary.Contains(stat))
                    statRange = Constants.primaryStatRange;
                else if (secondary.Contains(stat))
                    statRange = Constants.secondaryStatRange;
                else
                    statRange = Constants.tertiaryStatRange;
                // Each learnable skill gets a weighted random value from the range of its group.
                statsManager.SetStat(stat, utility.RandomRangeWeighted(random, statRange));
            }
        }
        public void DetermineStatSpread(Character character)
        {
            if (!character.HasStats())
            {
                Debug.LogError("Attempted to update a character's stats for a character with no generated stats.");
                return;
            }
            // Stats sorted highest first: the top one becomes primary and the next three
            // secondary, so the character needs at least four stats or indexing throws
            // ArgumentOutOfRangeException.
            List<Stat> orderedStats = character.GetStats().OrderByDescending()
                .Select(kvp => kvp.Key)
                .ToList();
            primary = new List<Stat>();
            secondary = new List<Stat>();
            primary.Add(orderedStats[0]);
            for (int i = 0; i < numOfSecondaryStats; i++)
            {
                secondary.Add(orderedStats[i + 1]);
            }
        }
        public void AllocateAdditionalStats(int pointsToSpend)
        {
            // Every learnable skill outside primary and secondary forms the remaining group.
            List<Stat> other = Constants.allLearnableSkills.Except(primary).Except(secondary).ToList();
            Table<List<Stat>> learningTable = new Table<List<Stat>>();
            // Weights 50, 33 and 17 total 100; each point picks a group from this table, then one
            // stat in it, so a lone primary stat gets every primary point while secondary points
            // are shared three ways.
            learningTable.Add(50, primary);
            learningTable.Add(33, secondary);
            learningTable.Add(17, other);
            for (int i = 0; i < pointsToSpend; i++)
            {
                Stat stat = learningTable.Roll(random).ChooseOne(random);
                // Each iteration raises one stat by exactly one, so pointsToSpend is the total
                // gain across all stats.
                statsManager.AdjustStat(stat, 1);
            }
        }
        #endregion
    }
}
