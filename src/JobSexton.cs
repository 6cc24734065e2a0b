/*
 * Defines the sexton job: a quiet flavour phrase, staff or mace as weapons, and a save row holding
 * only the base job fields.
 */
using Defiance;
using System.Collections.Generic;

namespace Archmage
{
    public class JobSexton : Job
    {
        public JobSexton() : base("Sexton") { }

        public override string GetWorkActivity(bool firstPerson = true)
        {
            List<string> options = new List<string>();
            options.Add("sitting quietly");
            options.Add("contemplating");

            string ret = "";
            // With firstPerson true the phrase reads like "is contemplating".
            if (firstPerson)
                ret += "is ";

            return ret + options.ChooseOne();
        }

        protected override List<WeaponType> GetWeaponTypes()
        {
            return new List<WeaponType>() { WeaponType.Staff, WeaponType.Mace };
        }

        public override ulong CreateDataRow()
        {
            // A job already visited during this save returns its recorded id instead of a
            // duplicate row.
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
                // Extract makes a fresh sexton, and SetBaseJob fills its base fields from the row.
                JobSexton job = new JobSexton();
                SetBaseJob(job);
                return job;
            }
        }

    }


}
