using System;

namespace Archmage
{
    /// <summary>
    /// Tracks total play time in whole seconds across sessions, on top of the amount loaded at the
    /// start.
    /// </summary>
    public class MeasureCumulativePlayTime
    {
        public uint CumulativePlayDurationAtStartOfGameSession;

        DateTime startedMeasuringAt;

        public MeasureCumulativePlayTime()
        {
            CumulativePlayDurationAtStartOfGameSession = 0;
        }

        public void ResetTimeAtStartOfGameSession()
        {
            // This must be called before the first read; otherwise the start is DateTime's default
            // and the elapsed time is huge.
            startedMeasuringAt = DateTime.Now;
        }

        public uint GetCumulativePlayDurationSeconds()
        {
            // Adds the elapsed time to the base, but the base does not change, so each read only
            // covers the time since the previous read. The cast truncates fractions of a second.
            var totalDuration = CumulativePlayDurationAtStartOfGameSession + (uint)(DateTime.Now - startedMeasuringAt).TotalSeconds;

            // Resetting the start here means that each reading drops the time already counted
            // since the base was last updated.
            startedMeasuringAt = DateTime.Now;

            return totalDuration;
        }

        public void Save()
        {
            // Folds the elapsed time into the base, so later reads continue from the saved total.
            CumulativePlayDurationAtStartOfGameSession = GetCumulativePlayDurationSeconds();
        }
    }
}
