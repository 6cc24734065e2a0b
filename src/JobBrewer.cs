/*
 * Brewer job built on JobCraftsman: crafts a random ale as its production item, describes its work
 * with two phrases, and saves and reloads as a JobBrewer through its own row class.
 */
using Defiance;
using Defiance.SaveSystem;
using System.Collections.Generic;

namespace Archmage
{
    public class JobBrewer : JobCraftsman
    {
        public JobBrewer() : base("Brewer")
        {

        }

        /// <summary>
        /// Each craft replaces the item in production with a new ale from
        /// BottleAle.CreateRandomAle.
        /// </summary>
        protected override void Craft()
        {
            Character.GetTotalStatValue(this.KeySkill);
            base.currentProductionItem = BottleAle.CreateRandomAle();
        }

        /// <summary>
        /// With firstPerson the phrase gets an "is " prefix, for example "is measuring a vial".
        /// </summary>
        public override string GetWorkActivity(bool firstPerson = true)
        {
            List<string> phrases = new List<string>();
            phrases.Add("measuring a vial");
            phrases.Add("stirring several pots");
            

            string result = "";
            if (firstPerson)
            {
                result += "is ";
            }
            result += utility.ChooseOne(phrases);

            return result;
        }

        #region Saving and Loading

        /// <summary>
        /// Derives from JobCraftsmanDataRow. Extract builds a JobBrewer and lets SetBaseJob restore
        /// the saved state.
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
                JobBrewer job = new JobBrewer();
                SetBaseJob(job);

                return job;
            }
        }

        /// <summary>
        /// Returns the existing row id if this brewer was already saved in this pass.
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
