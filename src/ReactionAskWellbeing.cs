/*
 * Asks how the target is doing, which improves the target's relationship with the asker. Saving
 * follows the shared row pattern: one DataRow per object, rebuilt by Extract from the base fields.
 */
using System;
using Defiance.SaveSystem;
using Random = System.Random;

namespace Archmage
{
    public class ReactionAskWellbeing : Reaction
    {
        public override string GetDescription()
        {
            return string.Format("Ask How They Are");
        }

        public override void OnDo()
        {
            base.OnDo();

            // Each time this is done, the target's relationship with the asking character is
            // updated by a fixed 10.
            var influence = 10f;
            target.UpdateRelationship(character, influence);
        }
        
        public override ulong CreateDataRow()
        {
            // Already-saved objects return their stored id, so no second row is made.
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
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                ReactionAskWellbeing reaction = new ReactionAskWellbeing();
                SetBaseReaction(reaction);

                return reaction;
            }
        }
    }
}
