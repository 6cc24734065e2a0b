/*
 * Scope names for event listening; Default aliases Hierarchy, so both constants hold the same
 * string.
 */
namespace Archmage.DataStructure
{
    public static class EventEvaluateListenOn
    {
        public const string Global = "Global";
        public const string Hierarchy = "Hierarchy";
        public const string Instance = "Instance";

        public const string Default = Hierarchy;
    }
}
