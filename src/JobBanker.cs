/*
 * Banker job: describes its work with three phrases, arms itself with a one-handed sword or mace,
 * and saves and reloads as a JobBanker through its own row class.
 */
using Defiance;
using Defiance.SaveSystem;
using System.Collections.Generic;

namespace Archmage
{
    public class JobBanker : Job
    {
        public JobBanker() : base("Banker")
        {
            
        }

        /// <summary>
        /// Picks one of three phrases at random. With firstPerson the phrase gets an "is " prefix,
        /// for example "is counting coins".
        /// </summary>
        public override string GetWorkActivity(bool firstPerson = true)
        {
            List<string> phrases = new List<string>();
            phrases.Add("counting coins");
            phrases.Add("writing in a ledger");
            phrases.Add("locking a chest");
            

            string result = "";
            if (firstPerson)
            {
                result += "is ";
            }
            result += utility.ChooseOne(phrases);

            return result;
        }

        protected override List<WeaponType> GetWeaponTypes()
        {
            return new List<WeaponType> { WeaponType.Sword1H, WeaponType.Mace };
        }

        #region Saving and Loading

        /// <summary>
        /// Takes a fresh id and records its type name. Extract builds a JobBanker and lets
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
                JobBanker job = new JobBanker();
                SetBaseJob(job);

                return job;
            }
        }

        /// <summary>
        /// Returns the existing row id if this banker was already saved in this pass.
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
