/*
 * Meets the taxes commitment by paying monthly to its target inventories.
 */
namespace Archmage
{
    public partial class CommitmentTaxes
    {
        protected override bool TryMeetingCommitmentInternal(WorldDate onWorldDate) => PayMonthlyToTargetInventories();
    }
}
