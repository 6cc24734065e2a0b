/*
 * Represents a loan that the debtor (from) repays to the lender (to) on a single due date. Simple
 * interest is charged on the principle for the months from the start to that due date. The debtor
 * can pay part early through TryPayDown; each payment adds to TotalPaid, and the debt ends once
 * nothing remains. On the due date, TryMeetingCommitmentInternal tries to pay the whole remainder:
 * success ends the debt as met, and failure lets the base class mark it failed and end it. The
 * nested DataRow saves the loan figures alongside the base commitment fields.
 */
using Defiance;

namespace Archmage
{
    public class CommitmentDebt : Commitment
    {
        public int principle;
        public float interestRate;
        public int TotalPaid { get; private set; }
        public int TotalAmountOwed
        {
            get
            {
                // Interest runs to the due date, not to today, so an extension raises the total.
                // Example: a principle of 1000 at interestRate 12 over a term of monthsPerYear
                // months gives 1000 + 120 = 1120, and the int cast truncates any fraction.
                var totalMonths = (nextProcessDate - StartDate).InMonths;
                var interest = interestRate.ToPercent() * principle / WorldDate.monthsPerYear;
                return principle + (int)(totalMonths * interest);
            }
        }
        /// <summary>
        /// Reaches zero or below once TotalPaid covers the total; IsPaidOff counts any overpayment
        /// as paid off.
        /// </summary>
        public int CurrentAmountOwed => TotalAmountOwed - TotalPaid;
        public bool IsPaidOff => CurrentAmountOwed <= 0;
        public int extensions;
        public int initialMonthDuration;
        public bool isExtendible = true;
        public override void Init()
        {
            type = Commitment.Type.Debt;
            name = "Debt";
        }

        public override int GetGoldAmountDueOnNextProcessDate()
        {
            return CurrentAmountOwed;
        }

        /// <summary>
        /// Moves the due date later by the given months and counts the extension. It does nothing
        /// when isExtendible is false, and a later due date also adds interest.
        /// </summary>
        public void AddExtension(int months)
        {
            if (!isExtendible)
            {
                return;
            }
            if (to is Player)
            {
                DLogger.Log(string.Format("Received a {0}-month extension on your loan to {1}.", months, to.FullName));
            }
            nextProcessDate.AddMonths(months);
            extensions++;
        }

        public override void TryInherit(Character original, Character heir)
        {
            // Only the lender's side passes on: if the lender dies and the location still stands,
            // the heir collects instead. Any other case, including the debtor's death, ends the
            // debt.
            if (to == original && !at.isDestroyed)
            {
                to = heir;
            }
            else
            {
                base.TryInherit(original, heir);
            }
        }

        public override string ToString()
        {
            return string.Format("{0} {1:N0} to {2} at {3}%: Monthly Interest {4:N0}gp", name, principle, to?.FirstName ?? "NA", interestRate, GetGoldAmountDueOnNextProcessDate());
        }

        public string LendText(bool includeInterest = false)
        {
            string text = Tag.Gold(principle);
            if (includeInterest)
            {
                text += string.Format(" at {0}%", interestRate);
            }
            text += string.Format(" for {0}", TimeUIText.GetAgeInLargestTimeUnit(nextProcessDate - Game.Instance.Now));
            return text;
        }

        public bool TryPayDown(int amount, Inventory inventoryOverride = null)
        {
            // inventoryOverride pays from that inventory instead of the debtor's treasuries.
            var result = PayToTargetInventories(amount, inventoryOverride);
            if (!result)
            {
                if (from is Player)
                {
                    LoggerEx.Log("Failed to pay back " + Tag.Gold(amount) + " to " + to.NameEx + "'s loan.");
                }
                return false;
            }
            // Credits the whole amount, even when it exceeds what is owed.
            TotalPaid += amount;

            if (CurrentAmountOwed <= 0)
            {
                if (from is Player)
                {
                    LoggerEx.Log("Remaining loan amount of " + Tag.Gold(amount) + " paid off to " + to.NameEx + " successfully.");
                }
                // Ends the debt directly rather than through OnSuccess, so state and the lender's
                // Interact are untouched.
                End();
            }
            else
            {
                if (from is Player)
                {
                    LoggerEx.Log("Paid off " + Tag.Gold(amount) + " of " + to.NameEx + "'s loan successfully. You still owe " + Tag.Gold(CurrentAmountOwed) + " before the due date.");
                }
            }
            return result;
        }

        protected override bool TryMeetingCommitmentInternal(WorldDate onWorldDate)
        {
            int amountOwed = CurrentAmountOwed;

            var result = PayToTargetInventories(amountOwed);
            if (result)
            {
                if (from is Player)
                {
                    LoggerEx.Log("Remaining loan amount of " + Tag.Gold(amountOwed) + " paid off to " + to.NameEx + " successfully.");
                }
                // Sets TotalPaid so that CurrentAmountOwed becomes zero, then ends the debt, and
                // base ProcessCommitment records the success. On failure the due date is not
                // advanced, and the base class fails and ends the debt.
                TotalPaid = TotalAmountOwed;
                End();
            }
            else
            {
                string text = "Failed to pay back loan amount of " + Tag.Gold(amountOwed) + " to " + to.NameEx + ".";
                text += " A shiver runs down your spine.";
                if (from is Player)
                {
                    LoggerEx.Log(text);
                }
            }
            return result;
        }

        public override void SetInitialProcessDate()
        {
            // Copies StartDate before adding months, so StartDate itself is unchanged.
            // initialMonthDuration must be set before Start, which calls this method.
            nextProcessDate = new WorldDate(StartDate).AddMonths(initialMonthDuration);
            nextProcessDate.SetToEndOfDay();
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
            /// initialMonthDuration is not saved. It is read only when the due date is first set,
            /// and the saved nextProcessDate covers it afterwards.
            /// </summary>
            public int principle;
            public float interestRate;
            public int totalPaid;
            public int extensions;
            public bool isExtendible;

            public override Defiance.SaveSystem.ISaveable Extract()
            {
                CommitmentDebt newCommitment = new CommitmentDebt();
                this.SetBaseCommitment(newCommitment);
                return newCommitment;
            }

            public override void SetBaseCommitmentRow(Commitment commitment)
            {
                base.SetBaseCommitmentRow(commitment);
                CommitmentDebt commitmentDebt = commitment as CommitmentDebt;
                this.principle = commitmentDebt.principle;
                this.interestRate = commitmentDebt.interestRate;
                this.totalPaid = commitmentDebt.TotalPaid;
                this.extensions = commitmentDebt.extensions;
                this.isExtendible = commitmentDebt.isExtendible;
            }

            public override void SetBaseCommitment(Commitment commitment)
            {
                // This nested row can assign TotalPaid despite its private setter, because nested
                // types may use their outer type's private members.
                base.SetBaseCommitment(commitment);
                (commitment as CommitmentDebt).principle = this.principle;
                (commitment as CommitmentDebt).interestRate = this.interestRate;
                (commitment as CommitmentDebt).TotalPaid = this.totalPaid;
                (commitment as CommitmentDebt).extensions = this.extensions;
                (commitment as CommitmentDebt).isExtendible = this.isExtendible;
            }
        }
    }
}
