/*
 * Meets this commitment by paying monthly to its target inventories.
 */
namespace Archmage
{
    public partial class CommitmentMaintenanceAndRepair
    {
        protected override bool TryMeetingCommitmentInternal(WorldDate onWorldDate) => PayMonthlyToTargetInventories();
    }
}
