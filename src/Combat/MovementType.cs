namespace Archmage.Combat
{
    /// <summary>
    /// Tracks the various kinds of movement that can be executed in combat.
    /// </summary>
    public static class MovementType
    {
        /// <summary>
        /// Movement kinds are plain strings, so callers compare them by their text.
        /// </summary>
        public const string Decision = "Decision";
        public const string Instant = "Instant";
        public const string Pushed = "Pushed";
    }
}
