/*
 * Beggar job: describes its time with three phrases, arms itself with a dagger or staff, and saves
 * and reloads as a JobBeggar through its own row class.
 */
using Defiance;
using Defiance.SaveSystem;
using System.Collections.Generic;

namespace Archmage
{
    public class JobBeggar : Job
    {
        public JobBeggar() : base("Beggar")
        {

        }

        /// <summary>
        /// Picks one of three phrases at random. With firstPerson the phrase gets an "is " prefix,
        /// for example "is begging for food".
        /// </summary>
        public override string GetWorkActivity(bool firstPerson = true)
        {
            List<string> phrases = new List<string>();
            phrases.Add("begging for food");
            phrases.Add("wandering around");
            phrases.Add("sitting and staring");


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
            return new List<WeaponType> { WeaponType.Dagger, WeaponType.Staff };
        }

        #region Saving and Loading

        /// <summary>
        /// Takes a fresh id and records its type name. Extract builds a JobBeggar and lets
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
                JobBeggar job = new JobBeggar();
                SetBaseJob(job);

                return job;
            }
        }

        /// <summary>
        /// Returns the existing row id if this beggar was already saved in this pass.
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
