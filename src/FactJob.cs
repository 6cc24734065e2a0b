/*
 * Fact that gives a character a random job. On first use Generate builds a static list of eligible
 * job types, then picks one with ChooseOne, creates the job with Job.Create and, for a Character
 * source, binds the job to that character. The nested DataRow restores a new FactJob on load.
 */
using Defiance;
using Defiance.SaveSystem;
using System;
using System.Collections.Generic;

namespace Archmage
{
    public class FactJob : BaseFact<Job>
    {
        /// <summary>
        /// Static, so one list is shared by every FactJob instance and built only once.
        /// </summary>
        private static List<JobType> jobs;

        public override object Generate(Random random, IFactable source)
        {
            // The list, including whether Slaver is in it, is fixed by the state of the feature
            // toggle at the first Generate; later toggle changes do not alter it.
            if (jobs == null)
            {
                jobs = new List<JobType>();
                jobs.Add(JobType.Actor);
                jobs.Add(JobType.Artist);
                jobs.Add(JobType.Banker);
                jobs.Add(JobType.Beggar);
                jobs.Add(JobType.Blacksmith);
                jobs.Add(JobType.Brewer);
                jobs.Add(JobType.Distiller);
                jobs.Add(JobType.Fieldworker);
                jobs.Add(JobType.Fisherman);
                jobs.Add(JobType.Herbalist);
                jobs.Add(JobType.Herder);
                jobs.Add(JobType.Logger);
                jobs.Add(JobType.Miner);
                jobs.Add(JobType.Papermaker);
                jobs.Add(JobType.Shipwright);
                // With the toggle off the list has 21 job types; with it on, Slaver makes 22.
                if (Constants.FeatureToggles.Slavery)
                {
                    jobs.Add(JobType.Slaver);
                }
                jobs.Add(JobType.Soldier);
                jobs.Add(JobType.Stonecutter);
                jobs.Add(JobType.Tailor);
                jobs.Add(JobType.Trader);
                jobs.Add(JobType.Weaver);
                jobs.Add(JobType.Merchant);
            }
            // Job.Create builds the job from the chosen type before any character is attached.
            var result = Job.Create(jobs.ChooseOne(random));
            Character person = source as Character;
            // A source that is not a Character gets a job not bound to anyone.
            if (person != null)
            {
                result.SetCharacter(random, person);
            }
            return result;
        }
        
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            else
            {
                var row = new DataRow();
                GameSaveSystem.SaveRow(row, this);
                row.SetBaseFactRow(this);
                return row.id;
            }
        }

        public class DataRow : BaseFactDataRow
        {
            public override ISaveable Extract()
            {
                return new FactJob();
            }
        }
    }
}
