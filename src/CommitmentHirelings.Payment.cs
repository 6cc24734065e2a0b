/*
 * Meets the hirelings commitment by paying target inventories monthly, passing monthInterval.
 */
namespace Archmage
{
    public partial class CommitmentHirelings
    {
        protected override bool TryMeetingCommitmentInternal(WorldDate onWorldDate) => PayMonthlyToTargetInventories(monthInterval);
    }
}
