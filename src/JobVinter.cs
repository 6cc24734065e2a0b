/*
 * Defines the vinter as a craftsman whose crafting step puts a random bottle of wine into
 * production. Saving and loading go through a nested DataRow that derives from the craftsman row.
 */
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class JobVinter : JobCraftsman
    {

        public JobVinter() : base("Vinter")
        {

        }

        /// <summary>
        /// Reads the character's total skill value, truncating it to an int; the wine itself comes
        /// from BottleWine.CreateRandomWine.
        /// </summary>
        protected override void Craft()
        {
            int skillLevel = (int)Character.GetTotalStatValue(KeySkill);

            currentProductionItem = BottleWine.CreateRandomWine();
        }
        
        /// <summary>
        /// A vinter already saved in this pass returns its existing id.
        /// </summary>
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) 
                return GameSaveSystem.visitedObjects[this];

            DataRow row = new DataRow();

            GameSaveSystem.SaveRow(row, this);

            row.SetBaseJobRow(this);

            return row.id;
        }
        
        public class DataRow : JobCraftsmanDataRow
        {
            public override ISaveable Extract()
            {
                var jobVinter = new JobVinter();

                SetBaseJob(jobVinter);
                
                return jobVinter;
            }
            
            /// <summary>
            /// rowType becomes "Archmage.JobVinter+DataRow".
            /// </summary>
            public DataRow() {
                id = GameSaveSystem.GetNextId();
                
                rowType = typeof(DataRow).ToString();
            }
        }
            
        
    }
}
