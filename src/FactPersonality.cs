/*
 * Generates a character's personality by reading the source as a Character and passing it with the
 * random source to Personality.Generate. Saving writes one row per fact instance, returning the
 * recorded id when the instance was already visited in this save, and the nested DataRow rebuilds
 * an empty fact on load.
 */
using Defiance;
using Defiance.SaveSystem;
using System;

namespace Archmage
{
    /// <summary>
    /// The personality of a character. This concerns morale, stress and tramua.
    /// </summary>
    public class FactPersonality<T> : BaseFact<T>
    {
        public override object Generate(Random random, IFactable source)
        {
            // A source that is not a Character reaches Personality.Generate as null.
            var character = source as Character;
            return Personality.Generate(random, character);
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
                return new FactPersonality<T>();
            }
        }
        #endregion
    }
}
