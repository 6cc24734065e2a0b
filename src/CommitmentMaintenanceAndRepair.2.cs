namespace Archmage
{
    public partial class CommitmentMaintenanceAndRepair
    {
        /// <summary>
        /// Pays the amount due into the target inventories, as a follower fee is paid.
        /// </summary>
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
                // Moves the due date on by one month, so the base loop continues.
                nextProcessDate.AddMonths(1);
            }
            else if (from is Player)
            {
                LoggerEx.Log("You could not pay " + to.NameEx + " " + Tag.Gold(amountOwed) + " for " + name + ".");
            }

            return paid;
        }
    }
}
