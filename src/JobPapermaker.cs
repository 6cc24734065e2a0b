/*
 * Defines the papermaker job, which makes Paper for the Paper tag, describes its work, lists its
 * weapons and saves only the base job fields.
 */
using Defiance;
using System.Collections.Generic;

namespace Archmage
{
    public class JobPapermaker : Job
    {
        public JobPapermaker() : base("Papermaker") { }

        protected override Item MakeItemFromTag(ItemTag tag)
        {
            switch (tag)
            {
                // Tags other than Paper fall through to the base Job.
                case ItemTag.Paper: return new Paper();
            }

            return base.MakeItemFromTag(tag);
        }

        public override string GetWorkActivity(bool firstPerson = true)
        {
            List<string> options = new List<string>();
            options.Add("picking up broken glass");
            options.Add("moving a crate of vials");

            string ret = "";
            if (firstPerson)
                ret += "is ";

            return ret + options.ChooseOne();
        }

        protected override List<WeaponType> GetWeaponTypes()
        {
            // Repeats are kept: Dagger fills three of the four entries and Staff one.
            return new List<WeaponType>()
            {
                WeaponType.Dagger, WeaponType.Dagger, WeaponType.Dagger, WeaponType.Staff
            };
        }

        public override ulong CreateDataRow()
        {
            // Returns the id already recorded for this job if it was saved earlier in the same
            // pass, so it is written once.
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
                // Each row takes a fresh id and records "Archmage.JobPapermaker+DataRow" as its
                // type name.
                this.rowType = typeof(DataRow).ToString();
            }

            public override Defiance.SaveSystem.ISaveable Extract()
            {
                JobPapermaker job = new JobPapermaker();
                SetBaseJob(job);
                return job;
            }
        }

    }


}
