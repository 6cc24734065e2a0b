/*
 * Enumeration of age categories.
 * e.g. for quest selection, filtering people based on a subjective age value
 */


namespace Archmage.Bard.Shared {
    /// <summary>
    /// Any comes first and therefore acts as the default value, meaning no filter.
    /// </summary>
    public enum AgeToggle {
        Any,
        Adult,
        Child,
        Young,
        Middle,
        Old,
    }

}
