/*
 * Defines the jeweler job: it makes Jewelry for the Jewelry tag, supplies flavour text and weapon
 * choices, and writes a save row that holds only the base job fields.
 */
using Defiance;
using System.Collections.Generic;

namespace Archmage
{
    public class JobJeweler : Job
    {
        public JobJeweler() : base("Jeweler") { }

        /// <summary>
        /// Only ItemTag.Jewelry is handled here; every other tag is passed to the base Job.
        /// </summary>
        protected override Item MakeItemFromTag(ItemTag tag)
        {
            switch (tag)
            {
                case ItemTag.Jewelry: return new Jewelry();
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
            return new List<WeaponType>()
            {
                WeaponType.Sword1H, WeaponType.Dagger
            };
        }

        public override ulong CreateDataRow()
        {
            // A job already visited during this save returns its recorded id instead of writing a
            // second row.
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
                // rowType records the nested type's name, "Archmage.JobJeweler+DataRow", and
                // Extract builds a fresh job for SetBaseJob to fill.
                this.rowType = typeof(DataRow).ToString();
            }

            public override Defiance.SaveSystem.ISaveable Extract()
            {
                JobJeweler job = new JobJeweler();
                SetBaseJob(job);
                return job;
            }
        }
    }


}
