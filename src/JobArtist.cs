/*
 * Artist job: picks its idle-activity text from seven phrases, arms itself with a dagger or staff,
 * and saves and reloads as a JobArtist through its own row class.
 */
using Defiance;
using Defiance.SaveSystem;
using System.Collections.Generic;

namespace Archmage
{
    public class JobArtist : Job
    {
        public JobArtist() : base("Artist")
        {

        }

        /// <summary>
        /// With firstPerson the phrase gets an "is " prefix, for example "is sketching". Otherwise
        /// the bare phrase is returned.
        /// </summary>
        public override string GetWorkActivity(bool firstPerson = true)
        {
            List<string> phrases = new List<string>();
            phrases.Add("muttering to themself");
            phrases.Add("sketching");
            phrases.Add("mixing paint");
            phrases.Add("sculpting");
            phrases.Add("checking the light");
            phrases.Add("studying a plant");
            phrases.Add("observing a model");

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
        /// Takes a fresh id and records its type name as rowType. Extract builds a JobArtist, whose
        /// "Artist" design data SetBaseJob then replaces with the saved templateId.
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
                JobArtist job = new JobArtist();
                SetBaseJob(job);

                return job;
            }
        }

        /// <summary>
        /// Returns the existing row id if this artist was already saved in this pass.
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
