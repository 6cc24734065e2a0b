using Defiance;
using Defiance.SaveSystem;
using System;

namespace Archmage
{
    /// <summary>
    /// This character's biological parents, may include none, one or two.
    /// </summary>
    public class FactParents<T> : BaseFactList<T> where T: new()
    {
        /// <summary>
        /// Each parent is a new random NPC; GenerateCount decides how many are made.
        /// </summary>
        public override object Generate(Random random, IFactable source)
        {
            return Character.GenerateRandomNPC(random);
        }
        public override int GenerateCount(Random random, IFactable source)
        {
            // A percentage chance.
            float chanceToHaveTwoParents = 33f;
            // Both checks must pass: the fact has to exist and record at least one child.
            if (Facts.children.Have(source) && Facts.children.GetTotal(source) > 0)
            {
                // someone who has had kids always has two parents generated
                return 2;
            }
            // A successful roll gives two parents, so one parent is the likelier outcome at this
            // chance.
            if (chanceToHaveTwoParents.Roll(random) == true)
            {
                return 2;
            }
            return 1;
        }
        #region Saving and Loading

        public override ulong CreateDataRow()
        {
            // Reuses the row id when this list fact was already written in this save pass.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseFactRow(this);
            return row.id;
        }
        public class DataRow : BaseFactListDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }
            public override ISaveable Extract()
            {
                // The list data is copied onto the new fact before it is returned, unlike the
                // single-value facts.
                var fact = new FactParents<T>();
                SetBaseFactList(fact);
                return fact;
            }
        }
        #endregion
    }
}
