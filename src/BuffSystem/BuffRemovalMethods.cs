namespace Archmage.BuffSystem
{
    /// <summary>
    /// Tracks the various methods through which a Buff can be removed from a character.
    /// </summary>
    public static class BuffRemovalMethods
    {
        /// <summary>
        /// Removal methods are matched as plain strings, so changing a value changes what gets
        /// matched.
        /// </summary>
        public const string Duration = "Duration";
        public const string Heal = "Heal";
        public const string Dispel = "Dispel";
    }
}
