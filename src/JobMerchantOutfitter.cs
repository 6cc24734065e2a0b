/*
 * Defines a craftsman job whose production item is always a Torch, with flavour text, a
 * purchase-discount perk tooltip and a save row built on JobCraftsmanDataRow.
 */
using Defiance;
using System.Collections.Generic;

namespace Archmage
{
    /// <summary>
    /// Merchant that crafts torches.
    /// </summary>
    public class JobMerchantOutfitter : JobCraftsman
    {
        public JobMerchantOutfitter() : base("Outfitter") { }

        protected override void Craft()
        {
            // Each Craft call replaces currentProductionItem with a new Torch.
            this.currentProductionItem = new Torch();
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

        /// <summary>
        /// For a value of 10 the tooltip reads "10% discount on purchases."
        /// </summary>
        public override string GetJobPerkTooltip(int value) { return value + "% discount on purchases."; }

        public override ulong CreateDataRow()
        {
            // Returns the recorded id if this job was already saved in the current pass; otherwise
            // writes a new row with the base job fields.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            var row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseJobRow(this);

            return row.id;

        }

        public class DataRow : JobCraftsmanDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }

            public override Defiance.SaveSystem.ISaveable Extract()
            {
                // Builds a fresh outfitter for SetBaseJob to fill.
                JobMerchantOutfitter job = new JobMerchantOutfitter();
                SetBaseJob(job);
                return job;
            }
        }

    }


}
