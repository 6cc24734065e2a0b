/*
 * Meets the property commitment by paying monthly to its target inventories.
 */
namespace Archmage
{
    public partial class CommitmentProperty
    {
        protected override bool TryMeetingCommitmentInternal(WorldDate onWorldDate) => PayMonthlyToTargetInventories();
    }
}
