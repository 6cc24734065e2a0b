/*
 * A saveable record of a historical event: its date, the entity it is about, display texts at
 * several lengths, an importance value and a longevity. CreateDataRow writes the texts and numbers
 * directly and stores the date and entity as the ids of their own rows, or 0 when they are absent.
 * Loading happens in two steps: DataRow.Extract rebuilds the plain fields, and FillReference then
 * looks up the date and entity by id.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    /// <summary>
    /// Keeps track of when historical events happen.
    /// </summary>
    public class HistoricalRecord : ISaveable
    {
        public int importance;
        public WorldDate date;
        /// <summary>
        /// The thing this event is about. Keeping it allows for figuring out whether it is or isn't in the past still,
        ///  and to prevent duplication.
        /// </summary>
        public ISimulatable entity;
        public string title = "";
        //Temporary floaty text
        public string floatyTextSummary = "";
        public string altFloatyTextSummary = "";
        //Text for pages under the Date tab
        public string quickSummary = "";
        public string fullSummary = "";
        public EventLongevity longevity;

        /// <summary>
        /// Each access returns a new WorldDate constructed from the stored date, not the field
        /// itself.
        /// </summary>
        public WorldDate Date => new WorldDate(date);

        public virtual ulong CreateDataRow()
        {
            // A record already written in this save returns its existing row id, so a record
            // reached more than once produces only one row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            var row = new DataRow();
            GameSaveSystem.SaveRow(row, this);

            row.dateID = (date as WorldDate)?.CreateDataRow() ?? 0;
            row.entityID = (entity as ISimulatable)?.CreateDataRow() ?? 0;
            row.title = title;
            row.floatyTextSummary = floatyTextSummary;
            row.altFloatyTextSummary = altFloatyTextSummary;
            row.quickSummary = quickSummary;
            row.fullSummary = fullSummary;
            row.importance = importance;
            // The enum is stored as its integer value and cast back in Extract.
            row.longevity = (int)longevity;

            return row.id;
        }

        public class DataRow : BaseDataRow
        {
            public ulong dateID;
            public ulong entityID;
            public string title;
            public string floatyTextSummary;
            public string altFloatyTextSummary;
            public string quickSummary;
            public string fullSummary;
            public int importance;
            public int longevity;
            
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // date and entity are left unset here; FillReference fills them from the saved
                // ids.
                return new HistoricalRecord()
                {
                    title = title,
                    floatyTextSummary = floatyTextSummary,
                    altFloatyTextSummary = altFloatyTextSummary,
                    quickSummary = quickSummary,
                    fullSummary = fullSummary,
                    importance = importance,
                    longevity = (EventLongevity)longevity
                };
            }
        }

        public virtual void FillReference(BaseDataRow row)
        {
            var thisRow = row as DataRow;

            date = GameSaveSystem.GetById(thisRow.dateID) as WorldDate;
            entity = GameSaveSystem.GetById(thisRow.entityID) as ISimulatable;
        }
    }
}
