using UnityEngine;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class FactWellbeing<T> : BaseFact<T>
    {
        #region Generation

        public override object Generate(System.Random random, IFactable source)
        {
            // Sum of five d20 rolls, range 5 to 100, clustered near the middle around 52.
            return utility.RollBunchOfDice(random, 5, 1, 20);

        }
        #endregion
        // Generating with the utility method of a random number that has a chance of being low a chance of being high and
        // slightly more likely to be a very median value
        #region Save/Load System
        public class DataRow : BaseFact<T>.BaseFactDataRow
        {
            public DataRow() { id = GameSaveSystem.GetNextId(); rowType = typeof(DataRow).ToString(); }
            public override ISaveable Extract()
            {
                return new FactWellbeing<T>();
            }
        }
        public override ulong CreateDataRow()
        {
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
