/*
 * Armorer job built on JobCraftsman: crafts random basic armor, can produce masterwork armor
 * scaled by the holder's skill, words its perk as a purchase discount, and saves through its own
 * row type.
 */
using Defiance;
using Defiance.SaveSystem;
using System.Collections.Generic;

namespace Archmage
{
    public class JobArmorer : JobCraftsman
    {
        public JobArmorer() : base("Armorer")
        {
        }
        
        /// <summary>
        /// Every piece uses the holder's total key-skill value, not the raw one, truncated to an
        /// int. A quantity of zero or less gives an empty list.
        /// </summary>
        public List<Item> ProduceMasterworkArmor(int quantity)
        {
            List<Item> items = new List<Item>();

            int skillLevel = (int)Character.GetTotalStatValue(this.KeySkill);
            for (int i = 0; i < quantity; i++)
            {
                items.Add(Armor.CreateMasterworkArmorRandom(utility.random, skillLevel));
            }

            return items;
        }

        /// <summary>
        /// Replaces the item in production with a new random basic armor.
        /// </summary>
        protected override void Craft()
        {
            base.currentProductionItem = Armor.CreateBasicArmorRandom(utility.random);
        }

        /// <summary>
        /// Example: a value of 15 gives "15% discount on purchases."
        /// </summary>
        public override string GetJobPerkTooltip(int value)
        {
            return value.ToString() + "% discount on purchases.";
        }

        #region Saving and Loading

        /// <summary>
        /// Extract builds a JobArmorer. This row class derives from JobCraftsmanDataRow rather than
        /// JobDataRow.
        /// </summary>
        public class DataRow : JobCraftsmanDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                JobArmorer job = new JobArmorer();
                SetBaseJob(job);

                return job;
            }
        }

        /// <summary>
        /// Returns the existing row id if this armorer was already saved in this pass.
        /// </summary>
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);

            row.SetBaseJobRow(this);

            return row.id;
        }

        #endregion
    }
}
