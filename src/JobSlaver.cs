/*
 * Defines the slaver job directly on Job, with placeholder idle phrases, a six-entry weapon list
 * and the shared save pattern. CreateDataRow writes a nested DataRow, and Extract rebuilds a
 * slaver from that row when loading.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class JobSlaver : Job
    {

        public JobSlaver() : base("Slaver")
        {

        }

        /// <summary>
        /// Picks one of two phrases at random, and adds "is " in front only when firstPerson is
        /// true.
        /// </summary>
        public override string GetWorkActivity(bool firstPerson = true)
        {
            List<string> possibilities = new List<string>();

            possibilities.Add("picking up broken glass");
            possibilities.Add("moving a crate of vials");

            string activity = "";
            if (firstPerson)
                activity += "is ";
            return activity + possibilities.ChooseOne();
        }

        /// <summary>
        /// A new list is built on every call, so a caller can change the list it gets without
        /// affecting later calls.
        /// </summary>
        protected override List<WeaponType> GetWeaponTypes()
        {
            return new List<WeaponType>()
            {
                WeaponType.Crossbow, WeaponType.Bow,
                WeaponType.Axe, WeaponType.Polearm,
                WeaponType.Sword1H, WeaponType.Sword2H
            };
        }
        
        /// <summary>
        /// A job already visited in this save returns the id it got before, so each object is
        /// written only once.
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
        
        public class DataRow : JobDataRow
        {
            public override ISaveable Extract()
            {
                var jobSlaver = new JobSlaver();

                SetBaseJob(jobSlaver);
                
                return jobSlaver;
            }
            
            /// <summary>
            /// rowType is set to "Archmage.JobSlaver+DataRow", which is the string that typeof
            /// gives for a nested type.
            /// </summary>
            public DataRow() {
                id = GameSaveSystem.GetNextId();
                
                rowType = typeof(DataRow).ToString();
            }
        }
            
        
    }
}
