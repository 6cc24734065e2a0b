/*
 * Records a dead character's name, sex, birth and death dates, job and cause of death, and formats
 * them as a short text summary. Saving writes a DataRow: the text and flag fields are copied into
 * it directly, and the two dates are stored as the ids of their own rows. Loading runs in two
 * steps that must happen in order. Extract first builds the object from the copied fields, then
 * FillReference turns the stored ids back into WorldDate objects.
 */
using Defiance.SaveSystem;
using UnityEngine;
namespace Archmage
{
    public class OldBody : ISaveable
    {
        public string name;
        public bool male;
        public WorldDate born;
        public WorldDate died;
        public string JobName;
        public string reasonForDeath;

        public string GetDescription()
        {
            // Age is the difference in years only, so born in year 100 and died in year 140 gives
            // 40 whatever the months.
            var age = died.Year - born.Year;
            return string.Format("{0}\nBorn: {1}\nDied: {2} at age {3}\n{4} \njob: {5} ", name, born.ToString(), died.ToString(), age, reasonForDeath, JobName);
        }
        public virtual ulong CreateDataRow()
        {
            // An object already written returns its recorded id, so a body reached through several
            // references is saved once.
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];
            var row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            // A missing date is stored as id 0.
            row.bornID = born?.CreateDataRow() ?? 0;
            row.diedID = died?.CreateDataRow() ?? 0;
            row.name = name;
            row.male = male;
            row.JobName = JobName;
            row.reasonForDeath = reasonForDeath;
            return row.id;
        }
        public virtual void FillReference(BaseDataRow row)
        {
            var bodyRow = row as DataRow;
            this.born = GameSaveSystem.GetById(bodyRow.bornID) as WorldDate;
            this.died = GameSaveSystem.GetById(bodyRow.diedID) as WorldDate;
        }
        public class DataRow : BaseDataRow
        {
            public ulong bornID;
            public ulong diedID;
            public string name;
            public bool male;
            public string JobName;
            public string reasonForDeath;
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }
            /// <summary>
            /// Restores only the copied fields; born and died stay unset until FillReference
            /// resolves bornID and diedID.
            /// </summary>
            public override ISaveable Extract()
            {
                return new OldBody
                {
                    name = this.name,
                    male = this.male,
                    JobName = this.JobName,
                    reasonForDeath = this.reasonForDeath
                };
            }
        }
    }
}
