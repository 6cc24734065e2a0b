/*
 * Fires a trigger's effects when a set time is reached at a location. A single
 * ConditionIsAtLocation gates it to that location. Entering the sublocation puts a milestone for
 * the chosen hour and minute on the player. That milestone refers back to this trigger and the
 * quest, and finishing the phase takes it off again. Saving stores the hour, minute and location
 * by value and the milestone as a row id. The milestone is resolved in FillReference, separately
 * from Extract, which rebuilds only the plain fields.
 */
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class QuestTriggerTime : QuestTrigger
    {
        public int hour;
        public int minute;
        public string location;

        /// <summary>
        /// The milestone currently on the player, if any; it is null before the first sublocation
        /// entry and after the phase finishes.
        /// </summary>
        public Milestone milestone;

        /// <summary>
        /// This constructor is used when a saved row is rebuilt; it adds no types or conditions.
        /// </summary>
        [ForSerializationOnly]
        QuestTriggerTime() { }

        /// <summary>
        /// Registers all four trigger types this class handles in Execute.
        /// </summary>
        public QuestTriggerTime(Quest quest, int hour, int minute, string location)
        {
            types.Add(TriggerType.OnTimeReachedAtLocation);
            types.Add(TriggerType.OnEnterSubLocation);
            types.Add(TriggerType.OnLeaveLocation);
            types.Add(TriggerType.OnPhaseFinish);

            this.hour = hour;
            this.minute = minute;
            this.location = location;

            ConditionIsAtLocation locationCondition = new ConditionIsAtLocation(location);
            conditions.Add(locationCondition);
        }

        public override void Execute(Quest quest, TriggerType type)
        {
            switch (type)
            {
                case TriggerType.OnTimeReachedAtLocation:
                {
                    base.Execute(quest, type);
                    break;
                }
                case TriggerType.OnEnterSubLocation:
                {
                    // The milestone is kept so that OnPhaseFinish can remove it again; entering
                    // the sublocation a second time removes the earlier milestone first.
                    if (milestone != null)
                    {
                        Game.Instance.player.RemoveMilestone(milestone);
                    }
                    milestone = new MilestoneQuestTrigger(hour, minute, quest, this);
                    Game.Instance.player.AddMilestone(milestone);
                    break;
                }
                // Leaving the location runs the effects the same way the time being reached does.
                case TriggerType.OnLeaveLocation:
                {
                    base.Execute(quest, type);
                    break;
                }
                case TriggerType.OnPhaseFinish:
                {
                    // Clearing the field lets a later OnEnterSubLocation schedule a fresh
                    // milestone without trying to remove the old one.
                    if (milestone != null)
                    {
                        Game.Instance.player.RemoveMilestone(milestone);
                        milestone = null;
                    }

                    break;
                }
            }
        }

        public class DataRow : QuestTriggerDataRow
        {
            public int hour;
            public int minute;
            public string location;

            /// <summary>
            /// Row id of the saved milestone, or 0 when none was active.
            /// </summary>
            public ulong milestone;

            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            /// <summary>
            /// The milestone is not set here; FillReference looks it up by id once every row has
            /// been extracted.
            /// </summary>
            public override ISaveable Extract()
            {
                return new QuestTriggerTime
                {
                    hour = hour,
                    minute = minute,
                    location = location
                };
            }
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            // The row is saved before its fields are filled. The milestone saved below refers back
            // to this trigger, and when that reference is followed, the visitedObjects check above
            // can return this row's id rather than create a second row.
            DataRow dataRow = new DataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.hour = hour;
            dataRow.minute = minute;
            dataRow.location = location;
            // A null milestone is stored as 0.
            dataRow.milestone = milestone?.CreateDataRow() ?? 0;

            return dataRow.id;
        }

        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);

            DataRow dataRow = row as DataRow;

            // The as-cast leaves the field null when the id does not resolve to a Milestone.
            milestone = GameSaveSystem.GetById(dataRow.milestone) as Milestone;
        }
    }
}
