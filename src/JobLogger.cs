/*
 * Defines the logger job, which makes Wood for the Wood tag and otherwise defers to the base Job.
 * It also describes its work, lists its weapons and saves only the base job fields.
 */
using Defiance;
using System.Collections.Generic;

namespace Archmage
{
    public class JobLogger : Job
    {
        public JobLogger() : base("Logger") { }

        protected override Item MakeItemFromTag(ItemTag tag)
        {
            switch (tag)
            {
                case ItemTag.Wood: return new Wood();
            }

            return base.MakeItemFromTag(tag);
        }

        public override string GetWorkActivity(bool firstPerson = true)
        {
            List<string> options = new List<string>();
            // The first option joins one of six verbs from utility.Choose with " a tree", e.g.
            // "chopping a tree"; the verb is picked afresh each time the list is built.
            options.Add(utility.Choose("sawing", "chopping", "climbing", "spotting", "measuring", "eyeing")
            + " a tree");
            options.Add("sharpening an axe");
            options.Add("drinking some water");
            options.Add("sweating profusely");

            string ret = "";
            if (firstPerson)
                ret += "is ";

            return ret + options.ChooseOne();
        }


        protected override List<WeaponType> GetWeaponTypes()
        {
            // Repeats are kept: Axe fills three of the five entries, Sword2H and Bow one each.
            return new List<WeaponType>()
            {
                WeaponType.Axe, WeaponType.Axe, WeaponType.Axe, WeaponType.Sword2H, WeaponType.Bow
            };
        }

        public override ulong CreateDataRow()
        {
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
                // Each row gets a fresh id and the type name "Archmage.JobLogger+DataRow"; Extract
                // returns a new logger filled by SetBaseJob.
                this.rowType = typeof(DataRow).ToString();
            }

            public override Defiance.SaveSystem.ISaveable Extract()
            {
                JobLogger job = new JobLogger();
                SetBaseJob(job);
                return job;
            }
        }

    }


}
