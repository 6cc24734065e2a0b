/*
 * Alchemist job: makes potions when asked for the potion tag, describes its work with partly
 * randomized phrases, arms itself with a dagger or staff, and saves through its own row class.
 */
using Defiance;
using Defiance.SaveSystem;
using System.Collections.Generic;

namespace Archmage
{
    public class JobAlchemist : Job
    {
        public JobAlchemist() : base("Alchemist")
        {
            
        }

        /// <summary>
        /// Only ItemTag.Potion yields an item here. Other tags fall through to the base method,
        /// which returns null.
        /// </summary>
        protected override Item MakeItemFromTag(ItemTag tag)
        {
            if (tag == ItemTag.Potion)
            {
                return new Potion();
            }

            return base.MakeItemFromTag(tag);
        }

        public override string GetWorkActivity(bool firstPerson = true)
        {
            List<string> phrases = new List<string>();
            phrases.Add("measuring a vial");
            phrases.Add("stirring several pots");
            // Built from 4 verbs, 7 textures, 6 colours and 4 nouns, giving 672 variants such as
            // "stirring a boiling green mixture". The parts are drawn on every call, even when
            // another phrase is finally chosen.
            phrases.Add(string.Format("{0} a {1} {2} {3}",
                utility.Choose("pouring", "stirring", "measuring", "tasting"),
                utility.Choose("frothing", "boiling", "stinking", "thick", "oozing", "rubbery", "watery"),
                utility.Choose("red", "green", "azure", "violet", "orange", "black"),
                utility.Choose("liquid", "mixture", "fluid", "solution")));
            phrases.Add(string.Format("{0} herbs", utility.Choose("trimming", "drying", "hanging", "grinding")));
            phrases.Add("picking up broken glass");
            phrases.Add("moving a crate of vials");
            

            string result = "";
            // With firstPerson the chosen phrase gets an "is " prefix.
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
        /// Takes a fresh id and records its own type name. Extract rebuilds a JobAlchemist and
        /// restores its saved state onto it.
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
                JobAlchemist job = new JobAlchemist();
                SetBaseJob(job);

                return job;
            }
        }

        /// <summary>
        /// Uses this row class, so a saved alchemist reloads as a JobAlchemist rather than a plain
        /// job.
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
