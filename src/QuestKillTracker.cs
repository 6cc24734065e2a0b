/*
 * Tracks a kill quest for one race, with progress held in a stored counter instead of being
 * computed. The race and counter are copied into DataRow on save and back onto a new tracker in
 * Extract, together with the base tracker fields.
 */
namespace Archmage
{
    public class QuestKillTracker : QuestTracker
    {
        public RaceType race;
        public int _current;

        public QuestKillTracker()
        {
            _current = 0;
        }

        /// <summary>
        /// Progress is only what has been written into _current.
        /// </summary>
        public override int current => _current;

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            var row = new DataRow();

            GameSaveSystem.SaveRow(row, this);
            // This is registered before the base fields are written, so re-entry for this tracker
            // during that step reuses this id.
            GameSaveSystem.visitedObjects.Add(this, row.id);

            row.SetBaseQuestTrackerRow(this);
            row.race = race;
            row._current = _current;

            return row.id;
        }

        public class DataRow : QuestTracker.QuestTrackerDataRow
        {
            public RaceType race;
            public int _current;

            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override Defiance.SaveSystem.ISaveable Extract()
            {
                QuestKillTracker qkt = new QuestKillTracker();
                qkt.race = race;
                qkt._current = _current;

                SetBaseQuestTracker(qkt);
                return qkt;
            }
        }
    }
}
