/*
 * Records a vacant job and when it was last worked, and decides whether it may be filled yet. A
 * new opening stamps lastWorked with the current game time. Unless the job must be filled
 * immediately, it waits until strictly more than one month has passed. For saving, both references
 * become row ids. Extract returns an empty opening through the private serialization constructor,
 * and FillReference restores job and lastWorked.
 */
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{

    public class JobOpening : ISaveable
    {
        public Job job;
        public WorldDate lastWorked;

        [ForSerializationOnly]
        private JobOpening() { }

        public JobOpening(Job job)
        {
            this.job = job;
            this.lastWorked = Game.Instance.Now;
        }

        public bool CanBeFilled()
        {
            if (this.job.MustBeFilledImmediately)
                return true;

            // The comparison is strict, so an elapsed InMonths of exactly 1 does not qualify.
            return (Game.Instance.Now - this.lastWorked).InMonths > 1;
        }

        public virtual ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            var row = new DataRow();

            GameSaveSystem.SaveRow(row, this);

            row.job = this.job?.CreateDataRow() ?? 0;
            row.lastWorked = this.lastWorked?.CreateDataRow() ?? 0;

            return row.id;
        }

        public virtual void FillReference(BaseDataRow row)
        {
            var dataRow = row as DataRow;

            this.job = GameSaveSystem.GetById(dataRow.job) as Job;
            this.lastWorked = GameSaveSystem.GetById(dataRow.lastWorked) as WorldDate;
        }

        public class DataRow : BaseDataRow
        {
            public ulong job;
            public ulong lastWorked;

            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var jobOpening = new JobOpening();

                return jobOpening;
            }
        }
    }
}
