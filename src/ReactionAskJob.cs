/*
 * Offers an "ask about their job" option with a fixed label and no effect beyond the base
 * reaction. It saves through a DataRow created once per object and rebuilt by Extract from the
 * base reaction fields.
 */
using System;
using Defiance.SaveSystem;
using Random = System.Random;

namespace Archmage
{
    public class ReactionAskJob : Reaction
    {
        public override string GetDescription()
        {
            return string.Format("Ask Job");
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            var row = new DataRow();

            GameSaveSystem.SaveRow(row, this);
            row.SetBaseReactionRow(this);

            return row.id;
        }
        
        public class DataRow : ReactionDataRow
        {
            public DataRow()
            {
                // A fresh id comes from the save system, and rowType is this nested type's name.
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                ReactionAskJob reaction = new ReactionAskJob();
                SetBaseReaction(reaction);

                return reaction;
            }
        }
    }
}
