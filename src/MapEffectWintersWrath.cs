/*
 * A map effect that carries an integer defender reduction for its duration, with save support. Its
 * row derives straight from the generic map effect row, so magnitude is copied by hand in both
 * directions: after SetMapEffectRow when saving and after SetMapEffect when loading.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public class MapEffectWintersWrath : MapEffect
    {
        protected int magnitude;

        [ForSerializationOnly]
        public MapEffectWintersWrath()
        {

        }

        public MapEffectWintersWrath(float duration, int magnitude) : base(duration)
        {
            this.magnitude = magnitude;
        }

        public int GetDefenderReduction()
        {
            return magnitude;
        }


        /// <summary>
        /// Returns the stored id if this effect was already written in the current save, so
        /// repeated references share one row.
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
            row.magnitude = magnitude;
            return row.id;
        }

        public class DataRow : MapEffectDataRow
        {
            public int magnitude;

            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                MapEffectWintersWrath mapEffectWintersWrath = new MapEffectWintersWrath();
                SetMapEffect(mapEffectWintersWrath);
                // Without this line a loaded effect would come back with magnitude 0.
                mapEffectWintersWrath.magnitude = magnitude;
                return mapEffectWintersWrath;
            }
        }
    }
}
