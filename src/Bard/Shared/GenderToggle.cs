/*
 * Enumeration of gender
 * e.g. Used in quests to filter people based on gender as a character attribute
 */

namespace Archmage.Bard.Shared {
    /// <summary>
    /// Any is 0, so an unset filter does not restrict gender.
    /// </summary>
    public enum GenderToggle {
        Any,
        Male,
        Female,
    }

}
