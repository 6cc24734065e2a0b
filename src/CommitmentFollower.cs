/*
 * A recurring fee paid by a character (from) who follows another (to), at a fixed monthlyCost
 * every monthInterval months. Each due date pays the cost into the target inventories and advances
 * the date on success. Whenever the commitment ends, including after a failed payment, EndInternal
 * makes from stop following to.
 */
using System;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class CommitmentFollower : Commitment
    {
        private int monthlyCost;

        [Design]
        private int monthInterval = 1;

        [ForSerializationOnly]
        private CommitmentFollower() { }
        public CommitmentFollower(int monthlyCost) : base()
        {
            this.monthlyCost = monthlyCost;
        }

        public override void Init()
        {
            type = Type.Follower;
            name = "Follower Fee";
        }
        protected override void EndInternal()
        {
            from.StopFollowing(to);
        }

        public override int GetGoldAmountDueOnNextProcessDate()
        {
            return monthlyCost;
        }

        protected override bool TryMeetingCommitmentInternal(WorldDate onWorldDate)
        {
            var amountOwed = GetGoldAmountDueOnNextProcessDate();

            var paid = PayToTargetInventories(amountOwed);

            if (paid)
            {
                if (from is Player)
                {
                    LoggerEx.Log("Expense of " + Tag.Gold(amountOwed) + " for " + name + " paid successfully.");
                }
                nextProcessDate.AddMonths(monthInterval);
            }
            else
            {
                // Logged whether or not from is the player. The base class then marks the fee
                // failed and ends it, which stops the following.
                LoggerEx.Log("You could not pay " + to.NameEx + " " + Tag.Gold(GetGoldAmountDueOnNextProcessDate()) + " for " + name + ", Contract removed.");
            }

            return paid;
        }

        /// <summary>
        /// Example with monthInterval 1: a start in the middle of a month puts the first charge at
        /// the beginning of the next month.
        /// </summary>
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

            /// <summary>
            /// Only monthlyCost is saved; a loaded fee takes monthInterval from its field
            /// initializer.
            /// </summary>
            public int monthlyCost;

            public override Defiance.SaveSystem.ISaveable Extract()
            {
                CommitmentFollower newCommitment = new CommitmentFollower();
                this.SetBaseCommitment(newCommitment);
                return newCommitment;
            }

            public override void SetBaseCommitmentRow(Commitment commitment)
            {
                base.SetBaseCommitmentRow(commitment);
                CommitmentFollower commitmentFollower = commitment as CommitmentFollower;
                this.monthlyCost = commitmentFollower.monthlyCost;
            }

            public override void SetBaseCommitment(Commitment commitment)
            {
                base.SetBaseCommitment(commitment);
                (commitment as CommitmentFollower).monthlyCost = this.monthlyCost;
            }
        }
    }
}
