/*
 * Actor job: gives actors their own idle-activity phrases and dagger or staff weapons, and saves
 * and loads itself through its own row type, so a loaded actor comes back as a JobActor.
 */
using Defiance;
using Defiance.SaveSystem;
using System.Collections.Generic;

namespace Archmage
{
    public class JobActor : Job
    {
        public JobActor() : base("Actor")
        {

        }
        /// <summary>
        /// Lets an actor-style job load design data other than "Actor".
        /// </summary>
        public JobActor(string identifier) : base(identifier)
        {
        }

        /// <summary>
        /// Picks one of six phrases at random. With firstPerson true the text gets an "is " prefix,
        /// giving for example "is practicing lines".
        /// </summary>
        public override string GetWorkActivity(bool firstPerson = true)
        {
            List<string> phrases = new List<string>();
            phrases.Add("practicing lines");
            phrases.Add("memorizing lines");
            phrases.Add("cleaning seats");
            phrases.Add("arranging the set");
            phrases.Add("painting a set piece");
            phrases.Add("practicing a song");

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
        /// Takes a fresh id and records its own type name as rowType. Extract builds a JobActor
        /// with the "Actor" design data, which SetBaseJob then replaces with the saved templateId.
        /// </summary>
        public class JobActorDataRow : JobDataRow
        {
            public JobActorDataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(JobActorDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                JobActor job = new JobActor();
                SetBaseJob(job);

                return job;
            }
        }

        /// <summary>
        /// Returns the existing row id if this actor was already saved in this pass.
        /// </summary>
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            JobActorDataRow row = new JobActorDataRow();
            GameSaveSystem.SaveRow(row, this);

            row.SetBaseJobRow(this);

            return row.id;
        }

        #endregion
    }
}
