/*
 * Blacksmith job: makes tools when asked for the tool tag, describes its work with two phrases,
 * arms itself with heavy weapons or a crossbow, and saves and reloads as a JobBlacksmith.
 */
using Defiance;
using Defiance.SaveSystem;
using System.Collections.Generic;

namespace Archmage
{
    public class JobBlacksmith : Job
    {
        public JobBlacksmith() : base("Blacksmith")
        {
            
        }

        /// <summary>
        /// Only ItemTag.Tool yields an item here, a new Tools. Other tags fall through to the base
        /// method, which returns null.
        /// </summary>
        protected override Item MakeItemFromTag(ItemTag tag)
        {
            if (tag == ItemTag.Tool)
            {
                return new Tools();
            }

            return base.MakeItemFromTag(tag);
        }

        /// <summary>
        /// With firstPerson the phrase gets an "is " prefix, for example "is hammering an anvil".
        /// </summary>
        public override string GetWorkActivity(bool firstPerson = true)
        {
            List<string> phrases = new List<string>();
            phrases.Add("working the bellows");
            phrases.Add("hammering an anvil");
            

            string result = "";
            if (firstPerson)
            {
                result += "is ";
            }
            result += utility.ChooseOne(phrases);

            return result;
        }

        /// <summary>
        /// Chooses from four kinds: two-handed sword, polearm, mace or crossbow.
        /// </summary>
        protected override List<WeaponType> GetWeaponTypes()
        {
            return new List<WeaponType> { WeaponType.Sword2H, WeaponType.Polearm, WeaponType.Mace, WeaponType.Crossbow };
        }

        #region Saving and Loading

        /// <summary>
        /// Takes a fresh id and records its type name. Extract builds a JobBlacksmith and lets
        /// SetBaseJob restore the saved state.
        /// </summary>
        public class DataRow : JobDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                JobBlacksmith job = new JobBlacksmith();
                SetBaseJob(job);

                return job;
            }
        }

        /// <summary>
        /// Returns the existing row id if this blacksmith was already saved in this pass.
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
