/*
 * A monthly upkeep charge proportional to the total value of the player's possessions, first due
 * at the beginning of the month after the start.
 */
using System;

namespace Archmage
{
    public partial class CommitmentMaintenanceAndRepair : Commitment
    {
        public override void Init()
        {
            type = Type.MaintenanceAndRepair;
            name = "Maintenance & Repair";
        }

        public override int GetGoldAmountDueOnNextProcessDate()
        {
            // Sums each possession's Value as a float, applies MaintenanceRate, divides by
            // monthsPerYear and truncates once at the end. An empty possession list gives 0.
            float totalValue = 0;
            foreach (var possesionInfo in Game.Instance.player.possessions)
            {
                totalValue += possesionInfo.Value;
            }
            return (int)(totalValue * Constants.MaintenanceRate / WorldDate.monthsPerYear);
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
                CommitmentMaintenanceAndRepair newCommitment = new CommitmentMaintenanceAndRepair();
                this.SetBaseCommitment(newCommitment);
                return newCommitment;
            }
        }
    }
}
