/*
 * Abstract base for facts that place a character into a town job. CreateJob finds the first
 * building of the requested type in the town, gives the subclass a chance to supply one through
 * OnBuildingNotExisting if there is none, then takes an opening of the requested job type,
 * creating one when the building has none, sets its workplace and fills the position. The chosen
 * building is kept in a field, cleared by ResetDataInternal, saved as a row id and resolved back
 * in FillReference.
 */
using System.Linq;
using UnityEngine;
using Defiance.SaveSystem;

namespace Archmage
{
    public abstract class FactTownJob<T> : BaseFact<T>
    {
        protected Building building;
        protected JOB CreateJob<JOB, BUILDING>(Town town, JobType jobType)
            where JOB : Job
            where BUILDING : Building
        {
            building = town.Buildings.OfType<BUILDING>().FirstOrDefault();
            if (building == null)
            {
                // The default hook does nothing, so the method returns null unless a subclass sets
                // the building field here.
                OnBuildingNotExisting(town);
                if (building == null)
                    return null;
            }
            JOB job = building.Have(Facts.jobOpenings)
                .Where(x => x.job.JobType == jobType)
                .Select(x => x.job as JOB)
                .GetFirst();

            if (job == null)
            {
                Job newJob = Job.Create(jobType);
                building.AddJob(newJob);
                // Openings are queried again after AddJob so the returned job is the one the
                // building now lists, cast to JOB.
                job = building.Have(Facts.jobOpenings)
                    .Where(x => x.job.JobType == jobType)
                    .Select(x => x.job as JOB)
                    .GetFirst();
            }
            job.workplace = building;
            // Workplace is set before FillPosition so the building receives a job already pointing
            // at it.
            building.FillPosition(job);
            return job;
        }
        protected override void ResetDataInternal()
        {
            building = null;
        }
        protected virtual void OnBuildingNotExisting(Town town)
        {

        }
        #region FactFromRow
        public abstract class FactTownJobDataRow : BaseFact<T>.BaseFactDataRow
        {
            public ulong building;
            public override void SetBaseFactRow(BaseFact<T> fact)
            {
                base.SetBaseFactRow(fact);
                FactTownJob<T> condition = fact as FactTownJob<T>;
                // A null building is saved as id 0.
                building = condition.building?.CreateDataRow() ?? 0;
            }
        }
        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);
            FactTownJobDataRow dataRow = row as FactTownJobDataRow;
            // The as cast leaves the field null when the id does not resolve to a Building.
            building = GameSaveSystem.GetById(dataRow.building) as Building;
        }
        #endregion
    }
}
