/*
 * Saveable wrapper around a single male or female flag, convertible to and from bool so that true
 * means male. Save rows copy the flag directly and FillReference has nothing to resolve.
 */
using UnityEngine;
using Defiance.SaveSystem;

namespace Archmage
{
    public class GenderData : ISaveable
    {
        private bool isMale;
        /// <summary>
        /// Parameterless constructor used by Extract, which then sets the flag through the object
        /// initializer.
        /// </summary>
        [ForSerializationOnly]
        private GenderData() { }

        public GenderData(bool isMale)
        {
            this.isMale = isMale;
        }

        public bool IsMale => isMale;
        public bool IsFemale => !isMale;

        /// <summary>
        /// Reads the field directly, so converting a null GenderData throws NullReferenceException.
        /// </summary>
        public static implicit operator bool(GenderData gender) => gender.isMale;
        /// <summary>
        /// Each conversion from bool creates a new GenderData instance.
        /// </summary>
        public static implicit operator GenderData(bool isMale) => new GenderData(isMale);

        public override string ToString()
        {
            return isMale ? "male" : "female";
        }

        #region Save/Load
        public virtual ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.isMale = isMale;
            return row.id;
        }
        public class DataRow : BaseDataRow
        {
            public bool isMale;
            public DataRow() { id = GameSaveSystem.GetNextId(); rowType = typeof(DataRow).ToString(); }
            public override ISaveable Extract()
            {
                return new GenderData()
                {
                    isMale = isMale,
                };
            }
        }
        public virtual void FillReference(BaseDataRow row)
        {

        }
        #endregion
    }
}
