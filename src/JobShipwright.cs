/*
 * Defines the shipwright as a craftsman whose crafting step puts a random boat into production,
 * and gives it its own idle phrases and weapon list. CreateDataRow writes a nested DataRow during
 * a save. When loading, DataRow.Extract builds a fresh shipwright and lets the craftsman row
 * restore the shared fields.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class JobShipwright : JobCraftsman
    {

        public JobShipwright() : base("Shipwright")
        {

        }

        /// <summary>
        /// Each call picks one of the two phrases, each with a one-in-two chance. With firstPerson
        /// true the result reads "is moving a crate of vials"; with false it is just the phrase.
        /// </summary>
        public override string GetWorkActivity(bool firstPerson = true)
        {
            List<string> possibilities = new List<string>();

            possibilities.Add("picking up broken glass");
            possibilities.Add("moving a crate of vials");

            string activity = "";
            if(firstPerson)
                activity += "is ";
            return activity + possibilities.ChooseOne();
        }

        protected override void Craft()
        {
            currentProductionItem = Boat.CreateRandomBoat();
        }

        protected override List<WeaponType> GetWeaponTypes()
        {
            return new List<WeaponType>() {WeaponType.Sword2H, WeaponType.Axe, WeaponType.Mace};
        }
        
        /// <summary>
        /// If this job is already in visitedObjects, the earlier id is returned instead of writing
        /// a second row. Otherwise a new row is saved and then filled from this job.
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
                var jobShipwright = new JobShipwright();

                SetBaseJob(jobShipwright);
                
                return jobShipwright;
            }
            
            /// <summary>
            /// Each row takes a fresh id. rowType holds the nested type's full name, which for this
            /// class is "Archmage.JobShipwright+DataRow".
            /// </summary>
            public DataRow() {
                id = GameSaveSystem.GetNextId();
                
                rowType = typeof(DataRow).ToString();
            }
        }
            
        
    }
}
