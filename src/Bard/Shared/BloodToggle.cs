/*
 * Enumeration of blood types for a character.
 * e.g. used by quests to filter people based on blood type
 */

namespace Archmage.Bard.Shared {
    /// <summary>
    /// Any is 0, so an unset filter matches every character.
    /// </summary>
    public enum BloodToggle {
        Any,
        Noble,
        Common,
    }

}
