/*
 * Base for topic trackers: each check defaults to false and each hook does nothing, so a subclass
 * overrides only what its subject needs.
 */
using System;

namespace Archmage.DynamicDialogue
{
    public abstract class TopicTracker
    {
        [Serializable]
        public class TopicTrackerSaveData
        {
            /// <summary>
            /// Set by each tracker's SaveData to a fixed label.
            /// </summary>
            public string id;
        }

        public virtual bool IsTopicValid(string topic)
        {
            return false;
        }

        public virtual bool IsValidForDialogueLine(string topic)
        {
            return false;
        }

        public virtual void NotifyTopicSelected(string topic)
        {
        }

        public virtual void LoadDesignData()
        {
        }

        public virtual void Dispose()
        {
        }
    }
}
