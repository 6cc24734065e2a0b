namespace Defiance
{
    /// <summary>
    /// Gives a type its own equality and hash code, kept separate from Equals and GetHashCode.
    /// </summary>
    public interface IHashWrappable<T>
    {
        bool CustomEquals(T obj);
        int CustomGetHashCode();
    }

    public interface ISequence
    {
        /* A "blocking" sequence has the effect of preventing other sequences from
        happening until it's done. If a second sequence X is added during this:
        1. If X is normal, hold off starting X until the top-layered blocking sequence is done.
        2. If X also is blocking, begin it, but hold off sequences below it until it is done.
        "Done" is defined as timing out. */
        bool Blocking { get; set; }

        // If true, blocks sequences on all timelines.
        bool BlockingAllTimelines { get; set; }

        /// <summary>
        /// Start and complete times are stored as pairs of floats.
        /// </summary>
        bool HasStarted { get; set; }
        (float, float) startTime { get; set; }
        (float, float) completeTime { get; set; }
        /// <summary>
        /// The timeline this sequence runs on, which blocking is judged against unless
        /// BlockingAllTimelines is set.
        /// </summary>
        Timeline timeline { get; set; }
        void Begin();
        void Execute();
        void End();
        bool IsDone();
    }

    public enum NameType 
    {
        /// <summary>
        /// The names are lowercase, so any text lookup of them must match that case.
        /// </summary>
        first,
        last,
    }

    public enum TimelineType
    {
        /// <summary>
        /// Global is 0, so it is the default timeline value.
        /// </summary>
        Global, 
        Combat,
        Map,
        Notifications,
    }
}
