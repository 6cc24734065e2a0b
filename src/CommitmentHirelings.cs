/*
 * A monthly wage bill whose amount comes from the player's current counts of slaves, workers and
 * apprentices. The first payment falls due at the start of the month after monthInterval months.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public partial class CommitmentHirelings : Commitment
    {
        [Design]
        private int monthInterval = 1;

        public override void Init()
        {
            type = Commitment.Type.Hirelings;
            name = "Hirelings";
        }

        public override int GetGoldAmountDueOnNextProcessDate()
        {
            // Sums yearly pay per hireling and divides by monthsPerYear. Starting from 0f makes
            // the sum a float, so truncation happens only once. The counts come from the player,
            // not from the from character.
            return (int)((0f + Game.Instance.player.slaves * Constants.HirelingSlavePay
                + Game.Instance.player.workers * Constants.HirelingWorkerPay
                + Game.Instance.player.apprentices * Constants.HirelingApprenticePay) / WorldDate.monthsPerYear);
        }

        public override void SetInitialProcessDate()
        {
            nextProcessDate = new WorldDate(StartDate);
            nextProcessDate.AddMonths(monthInterval);
            nextProcessDate.SetToBeginningOfMonth();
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
                CommitmentHirelings newCommitment = new CommitmentHirelings();
                this.SetBaseCommitment(newCommitment);
                return newCommitment;
            }
        }
    }
}
