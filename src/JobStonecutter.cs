/*
 * Defines the stonecutter job. It turns the Stone tag into a Stone item and hands every other tag
 * to Job. It also gives the stonecutter placeholder idle phrases, a three-entry weapon list and
 * the usual nested DataRow used for saving and loading.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class JobStonecutter : Job
    {

        public JobStonecutter() : base("Stonecutter")
        {

        }

        /// <summary>
        /// Only ItemTag.Stone is handled here; every other tag falls through to the base mapping.
        /// </summary>
        protected override Item MakeItemFromTag(ItemTag tag)
        {
            if (tag == ItemTag.Stone)
                return new Stone();

            return base.MakeItemFromTag(tag);
        }

        /// <summary>
        /// One of two phrases, each with even odds; "is " is added in front only when firstPerson
        /// is true.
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

        protected override List<WeaponType> GetWeaponTypes()
        {
            return new List<WeaponType>() {WeaponType.Axe, WeaponType.Mace, WeaponType.Sword1H};
        }
        
        /// <summary>
        /// The visited check keeps a job that appears more than once in a save to a single row and
        /// id.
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
                var jobStonecutter = new JobStonecutter();

                SetBaseJob(jobStonecutter);
                
                return jobStonecutter;
            }
            
            /// <summary>
            /// The id comes from the save system's counter. rowType becomes
            /// "Archmage.JobStonecutter+DataRow".
            /// </summary>
            public DataRow() {
                id = GameSaveSystem.GetNextId();
                
                rowType = typeof(DataRow).ToString();
            }
        }
            
        
    }
}
