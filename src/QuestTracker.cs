/*
 * Base for quest progress trackers. A subclass supplies the live count in current, and the shared
 * required target decides whether the tracker is finished and what progress text it shows. The
 * nested data row copies required in both directions for saving and loading.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public abstract class QuestTracker : ISaveable
    {
        public abstract class QuestTrackerDataRow : BaseDataRow
        {
            public int required;

            /// <summary>
            /// Copies the saved target from the row onto a loaded tracker.
            /// </summary>
            public virtual void SetBaseQuestTracker(QuestTracker tracker)
            {
                tracker.required = required;
            }

            /// <summary>
            /// Copies the tracker's target into the row while saving.
            /// </summary>
            public virtual void SetBaseQuestTrackerRow(QuestTracker tracker)
            {
                required = tracker.required;
            }
        }

        public int required;

        public abstract int current { get; }

        /// <summary>
        /// With required at 0 the tracker counts as finished from the start.
        /// </summary>
        public bool IsFinished()
        {
            return current >= required;
        }

        /// <summary>
        /// Shows the count while unfinished (for example 2 of 5 reads "2/5") and "done" once
        /// current reaches or passes required.
        /// </summary>
        public string progress
        {
            get
            {
                if (current >= required)
                {
                    return "done";
                }

                return string.Format("{0}/{1}", current, required);
            }
        }

        public abstract ulong CreateDataRow();

        public virtual void FillReference(BaseDataRow row)
        {
        }
    }
}
