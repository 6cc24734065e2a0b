/*
 * A property commitment whose first due date is the beginning of the month after it starts. Its
 * row saves only the base commitment fields, and Init restores its name and type on load.
 */
using System;

namespace Archmage
{
    public partial class CommitmentProperty : Commitment
    {
        public override void Init()
        {
            type = Type.Property;
            name = "Property";
        }

        public override void SetInitialProcessDate()
        {
            nextProcessDate = StartDate.GetBeginningOfNextMonth();
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            DataRow newRow = new DataRow();
            GameSaveSystem.SaveRow(newRow, this);
            newRow.SetBaseCommitmentRow(this);

            return newRow.id;
        }

        public class DataRow : Commitment.AbstractDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override Defiance.SaveSystem.ISaveable Extract()
            {
                CommitmentProperty newCommitment = new CommitmentProperty();
                this.SetBaseCommitment(newCommitment);
                return newCommitment;
            }
        }
    }
}
