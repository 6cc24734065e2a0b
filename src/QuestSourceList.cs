using Defiance;
using Defiance.SaveSystem;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Archmage
{
    /// <summary>
    /// The set of sources a holder draws quests from, trimmed monthly to maxSources, with
    /// currentStateSource as a fallback.
    /// </summary>
    public class QuestSourceList : ISaveable
    {
        /// <summary>
        /// List of active quest sources that need their pools consulted
        /// for new quests.
        /// </summary>
        public List<QuestSource> activeSources = new List<QuestSource>();

        public int maxSources;

        public QuestSource currentStateSource;

        public void ProposeSource(QuestSource questSource)
        {
            this.activeSources.Add(questSource);
            // The back-reference lets QuestSource.Remove detach the source itself.
            questSource.sourceList = this;
        }

        /// <summary>
        /// Remove a source from our list.
        /// </summary>
        /// <param name="questSource"></param>
        public void RemoveSource(QuestSource questSource)
        {
            this.activeSources.Remove(questSource);
        }

        /// <summary>
        /// Remove expired sources and drop the lowest priority specific
        /// sources when there are more than $maxSources.
        /// </summary>
        public void ProcessMonthly()
        {
            // Remove any expired sources from this source list
            this.activeSources.RemoveAll((source) => {
                // Only specific sources can expire, and general sources stay until they are
                // removed explicitly.
                return source is QuestSourceSpecific && ((QuestSourceSpecific)source).IsExpired();
            });


            // If we're under our real count, don't even sort/deactivate any
            // sources below $maxSources.
            if (this.activeSources.Count <= this.maxSources)
            {
                return;
            }
            // Only specific sources are ranked and trimmed, in descending priority, so the removal
            // loop drops from the lowest-priority end.
            var sortedSources = this.activeSources.OfType<QuestSourceSpecific>().OrderByDescending(source => source.priority).ToList();

            // Remove
            for (int i = sortedSources.Count - 1; i >= this.maxSources; i--)
            {
                this.activeSources.Remove(sortedSources[i]); // Remove from the list of active sources.
            }
        }

        /// <summary>
        /// If we have active sources, return them all, unless their list is
        /// empty. In that case, we have a current state source that always
        /// runs, so return that.
        /// </summary>
        public List<QuestSource> ActiveSources
        {
            get
            {
                if (this.activeSources.Any())
                {
                    return this.activeSources;
                }
                else if (this.currentStateSource != null)
                {
                    // The fallback is a new list each time, so adding to it does not change this
                    // object.
                    return new List<QuestSource> { this.currentStateSource };
                }
                else
                {
                    return new List<QuestSource>();
                }
            }
        }

        #region Saving

        public virtual ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);

            foreach (ISaveable activeSource in this.activeSources)
            {
                // Each source row is written while this list is already in visitedObjects, so a
                // source's link back to its list reuses this row.
                row.activeSourcesIDs.Add(activeSource.CreateDataRow());
            }

            row.maxSources = this.maxSources;
            row.currentStateSource = this.currentStateSource?.CreateDataRow() ?? 0;

            return row.id;
        }

        public virtual void FillReference(BaseDataRow row)
        {
            DataRow questSourceListRow = row as DataRow;

            // GetById is given 0 when no state source was saved.
            this.currentStateSource = GameSaveSystem.GetById(questSourceListRow.currentStateSource) as QuestSource;

            foreach (ulong activeSourcesID in questSourceListRow.activeSourcesIDs)
            {
                this.activeSources.Add(GameSaveSystem.GetById(activeSourcesID) as QuestSource);
            }
        }

        public class DataRow : BaseDataRow
        {
            public int maxSources;

            public ulong currentStateSource;

            public int context;

            public List<ulong> activeSourcesIDs = new List<ulong>();

            public DataRow() : base()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // Only maxSources is restored here. The source references are restored in
                // FillReference.
                return new QuestSourceList()
                {
                    maxSources = this.maxSources,
                };
            }
        }

        #endregion Saving
    }
}
