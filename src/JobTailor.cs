/*
 * Defines the tailor job. It turns the Clothing tag into a Clothing item and passes other tags to
 * Job. It also has placeholder idle phrases, a dagger or one-handed sword weapon list, and a
 * nested DataRow that saves the base job fields and rebuilds a tailor when loading.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class JobTailor : Job
    {

        public JobTailor() : base("Tailor")
        {

        }

        /// <summary>
        /// Handles ItemTag.Clothing here; any other tag, such as Stone, is resolved by the base
        /// class.
        /// </summary>
        protected override Item MakeItemFromTag(ItemTag tag)
        {
            if (tag == ItemTag.Clothing)
                return new Clothing();

            return base.MakeItemFromTag(tag);
        }

        /// <summary>
        /// Returns either "is picking up broken glass" or "is moving a crate of vials" when
        /// firstPerson is true, and the bare phrase otherwise.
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
            return new List<WeaponType>() {WeaponType.Dagger, WeaponType.Sword1H};
        }
        
        /// <summary>
        /// An object already recorded in visitedObjects returns its earlier id instead of getting a
        /// second row.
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
                var jobTailor = new JobTailor();

                SetBaseJob(jobTailor);
                
                return jobTailor;
            }
            
            /// <summary>
            /// rowType becomes "Archmage.JobTailor+DataRow".
            /// </summary>
            public DataRow() {
                id = GameSaveSystem.GetNextId();
                
                rowType = typeof(DataRow).ToString();
            }
        }
            
        
    }
}
