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
            // Adds the whole seconds elapsed to the base and folds them into it, so each read
            // continues from the previous total. The cast truncates fractions of a second.
            var elapsedSeconds = (uint)(DateTime.Now - startedMeasuringAt).TotalSeconds;
            var totalDuration = CumulativePlayDurationAtStartOfGameSession + elapsedSeconds;
            CumulativePlayDurationAtStartOfGameSession = totalDuration;

            // Advancing the start by the counted seconds keeps the uncounted fraction for the
            // next reading.
            startedMeasuringAt = startedMeasuringAt.AddSeconds(elapsedSeconds);

            return totalDuration;
        }

        public void Save()
        {
            // Folds the elapsed time into the base, so later reads continue from the saved total.
            CumulativePlayDurationAtStartOfGameSession = GetCumulativePlayDurationSeconds();
        }
    }
}
