/*
 * Defines a leave reaction whose OnDo is empty, so doing it runs nothing, not even the base OnDo.
 * The rest is the usual save pair: CreateDataRow writes one row per object, and DataRow.Extract
 * restores the base fields.
 */
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class ReactionDoLeave : Reaction
    {
        public override void OnDo()
        {
        }
        
        public class DataRow : ReactionDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                ReactionDoLeave reaction = new ReactionDoLeave();
                SetBaseReaction(reaction);

                return reaction;
            }
        }        
        
        public override ulong CreateDataRow()
        {
            // Returns the existing id if this object was already saved.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            var row = new DataRow();

            GameSaveSystem.SaveRow(row, this);
            row.SetBaseReactionRow(this);

            return row.id;
        }
    }
}
