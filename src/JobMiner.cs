/*
 * Defines the miner job, which makes Metal for the Metal tag and otherwise defers to the base Job.
 * It also picks a flavour phrase, lists mace, polearm and axe as its weapons, and saves only the
 * base job fields.
 */
using Defiance;
using System.Collections.Generic;

namespace Archmage
{
    public class JobMiner : Job
    {
        public JobMiner() : base("Miner") { }

        protected override Item MakeItemFromTag(ItemTag tag)
        {
            switch (tag)
            {
                case ItemTag.Metal: return new Metal();
            }

            return base.MakeItemFromTag(tag);
        }

        public override string GetWorkActivity(bool firstPerson = true)
        {
            List<string> options = new List<string>();
            // The first option joins one of six verbs from utility.Choose with " the rock", e.g.
            // "hammering the rock".
            options.Add(utility.Choose("attacking", "beating", "hammering", "spotting", "measuring", "eyeing")
            + " the rock");
            options.Add("sharpening a tool");
            options.Add("drinking some water");
            options.Add("sweating profusely");

            string ret = "";
            if (firstPerson)
                ret += "is ";

            return ret + options.ChooseOne();
        }


        protected override List<WeaponType> GetWeaponTypes()
        {
            return new List<WeaponType>()
            {
                WeaponType.Mace, WeaponType.Polearm, WeaponType.Axe
            };
        }

        public override ulong CreateDataRow()
        {
            // An already-visited job returns its recorded id, so each job gets one row per save.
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
                // rowType holds "Archmage.JobMiner+DataRow"; Extract creates a new miner and
                // SetBaseJob copies the base fields into it.
                this.rowType = typeof(DataRow).ToString();
            }

            public override Defiance.SaveSystem.ISaveable Extract()
            {
                JobMiner job = new JobMiner();
                SetBaseJob(job);
                return job;
            }
        }

    }


}
