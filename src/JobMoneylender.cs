/*
 * Defines the moneylender job, which adds only a flavour phrase and a save row of base job fields
 * to Job.
 */
using Defiance;
using System.Collections.Generic;

namespace Archmage
{
    public class JobMoneylender : Job
    {
        public JobMoneylender() : base("Moneylender") { }

        public override string GetWorkActivity(bool firstPerson = true)
        {
            List<string> options = new List<string>();
            options.Add("balancing spreadsheets");
            options.Add("writing out some calculations");

            string ret = "";
            // With firstPerson true the result reads like "is balancing spreadsheets"; otherwise
            // the "is " is left off.
            if (firstPerson)
                ret += "is ";

            return ret + options.ChooseOne();
        }

        public override ulong CreateDataRow()
        {
            // A job already saved in this pass returns its recorded id rather than a new row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            var row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseJobRow(this);

            return row.id;

        }

        public class DataRow : JobDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }

            public override Defiance.SaveSystem.ISaveable Extract()
            {
                // Loading builds a fresh moneylender, and SetBaseJob restores its base fields.
                JobMoneylender job = new JobMoneylender();
                SetBaseJob(job);
                return job;
            }
        }

    }

}
