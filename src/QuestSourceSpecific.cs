using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    /// <summary>
    /// Quest soures that are more specific. Like a kill quest at a certain
    /// lair. Gives lower priority to high-level quests when they have a lot
    /// of different sources.
    /// </summary>
    public class QuestSourceSpecific : QuestSource
    {
        /// <summary>
        /// Priority sorting for whether or not to keep a specific source
        /// around. This value is affected by the monster danger level
        /// </summary>
        public int priority;

        /// <summary>
        /// The actual date that the quest source expires, when it gets
        /// removed from the question sources.
        /// </summary>
        private WorldDate expirationDate;

        /// <summary>
        /// Priority given before it was affected by the
        /// monster danger level.
        /// </summary>
        private int basePriority;

        /// <summary>
        /// Expiration duration of the quest source, in months.
        /// </summary>
        public int duration;

        /// <summary>
        /// Set an expiration date starting from the current in-game date.
        /// </summary>
        public void SetExpiration()
        {
            // duration is in months, so this must be called after duration is set.
            this.expirationDate = Game.Instance.Now.AddMonths(duration);
        }

        public bool IsExpired()
        {
            // A source with no expiration date never expires.
            return this.expirationDate != null && (this.expirationDate - Game.Instance.Now).IsNegative;
        }

        #region Saving

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            QuestSourceSpecificDataRow row = new QuestSourceSpecificDataRow();
            GameSaveSystem.SaveRow(row, this);

            row.SetBaseQuestSourceRow(this);

            return row.id;
        }

        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);

            QuestSourceSpecificDataRow QuestSourceSpecificRow = row as QuestSourceSpecificDataRow;

            // The expiration date is saved as its own row and restored by id.
            this.expirationDate = GameSaveSystem.GetById(QuestSourceSpecificRow.expirationDate) as WorldDate;
        }

        public class QuestSourceSpecificDataRow : QuestSourceDataRow
        {
            public int priority;

            public ulong expirationDate;

            public QuestSourceSpecificDataRow() : base()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(QuestSourceSpecificDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                QuestSourceSpecific source = new QuestSourceSpecific();

                SetQuestSourceSpecific(source);

                return source;
            }

            public virtual void SetQuestSourceSpecific(QuestSourceSpecific source)
            {
                // Only priority is copied here. The expiration date is a reference, so it is
                // restored in FillReference.
                source.priority = this.priority;
            }

            public override void SetBaseQuestSourceRow(QuestSource questSource)
            {
                base.SetBaseQuestSourceRow(questSource);

                QuestSourceSpecific typed = questSource as QuestSourceSpecific;

                this.priority = typed.priority;
                // 0 records that the source had no expiration date.
                this.expirationDate = typed.expirationDate?.CreateDataRow() ?? 0;
            }
        }

        #endregion Saving
    }
}
