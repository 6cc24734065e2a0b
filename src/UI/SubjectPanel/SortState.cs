/*
 * Sort orders for the subject panel; Recent is 0, the default.
 */
namespace Archmage.UI.SubjectPanel
{
    public enum SortState
    {
        Recent,
        Alphabetical,
    }
}
