/*
 * A concrete unrest effect that adds only save support: it writes itself as a row of its own type
 * and rebuilds itself from one, with all unrest behaviour inherited.
 */
using Defiance.SaveSystem;
using static Archmage.MapEffectUnrest;

namespace Archmage
{
    public class MapEffectStinkCloud : MapEffectUnrest
    {
        [ForSerializationOnly]
        public MapEffectStinkCloud()
        {

        }

        public MapEffectStinkCloud(float duration, float totalUnrest, Town town) : base(duration, totalUnrest, town)
        {
        }

        /// <summary>
        /// Returns the id already recorded for this effect if it was saved earlier in the pass, so
        /// one object gives one row. Otherwise it registers a new row and fills it from the shared
        /// unrest fields.
        /// </summary>
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetMapEffectRow(this);
            return row.id;
        }

        public class DataRow : MapEffectUnrestDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // Builds an empty effect with the serialization constructor and copies the saved
                // values onto it; the town reference is resolved later in FillReference.
                MapEffectStinkCloud mapEffectStinkCloud = new MapEffectStinkCloud();
                SetMapEffect(mapEffectStinkCloud);
                return mapEffectStinkCloud;
            }
        }
    }
}
