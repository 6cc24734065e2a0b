/*
 * Gives a female character a menopause starting age, drawn once at generation with RandomRange
 * between 45 and 50; whether 50 itself can come up depends on RandomRange. Saving returns the
 * recorded row id for an instance already saved in this pass, and loading builds an empty fact
 * through the nested DataRow.
 */
using Defiance;
using Defiance.SaveSystem;
using System;
using System.Linq;

namespace Archmage
{
    /// <summary>
    /// How old this female was when she started menopause, from 45 to 50.
    /// </summary>
    public class FactMenopause<T> : BaseFact<T>
    {
        public override object Generate(Random random, IFactable source)
        {
            return random.RandomRange(45, 50);
        }
        #region Saving and Loading

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseFactRow(this);
            return row.id;
        }
        public class DataRow : BaseFactDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }
            public override ISaveable Extract()
            {
                return new FactMenopause<T>();
            }
        }
        #endregion
    }
}
