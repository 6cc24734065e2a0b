namespace Archmage.Bard.Shared {
    /// <summary>
    /// Any is 0, meaning no restriction; Star covers teachers and rivals, which also have their own
    /// separate entries.
    /// </summary>
    public enum PersonPool {
        /// <summary>
        /// No restriction
        /// </summary>
        Any,
        /// <summary>
        /// Extra
        /// </summary>
        Extra,
        /// <summary>
        /// Dynamic people (includes teachers, rivals)
        /// (formerly Dynamic)
        /// </summary>
        Star,
        /// <summary>
        /// Teacher
        /// </summary>
        Teacher,
        /// <summary>
        /// Rival
        /// </summary>
        Rival,
    }
}
