/*
 * Fact giving a source its starting Wealth: a character takes its job's income level, a character
 * without a job is Destitute, and any other source is Average.
 */
using UnityEngine;
using Defiance.SaveSystem;

namespace Archmage
{
    public class FactWealth<T> : BaseFact<T>
    {
        public override object Generate(System.Random random, IFactable source)
        {
            Wealth wealth = new Wealth();
            Character character = source as Character;
            if (character != null)
            {
                // The null-conditional yields null when the job fact is null, and the
                // null-coalescing operator turns that into Destitute.
                WealthLevel incomeLevel = character.Get(Facts.job)?.IncomeLevel ?? WealthLevel.Destitute;
                wealth.SetLevel(incomeLevel);
            }
            else
            {
                wealth.SetLevel(WealthLevel.Average);
            }
            return wealth;
        }

        #region Save/Load System
        public class DataRow : BaseFact<T>.BaseFactDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                // rowType records the nested row class's full name alongside the fresh id.
                rowType = typeof(DataRow).ToString();
            }
            public override ISaveable Extract()
            {
                return new FactWealth<T>();
            }
        }
        public override ulong CreateDataRow()
        {
            // A fact already saved in this pass returns its existing row id instead of writing a
            // second row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseFactRow(this);
            return row.id;
        }
        #endregion
    }
}
