/*
 * An unrest effect that adds nothing to MapEffectUnrest and only supplies its own save row, filled
 * through SetMapEffectRow and read back by Extract through SetMapEffect on a new empty instance.
 */
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class MapEffectDarkness : MapEffectUnrest
    {
        [ForSerializationOnly]
        public MapEffectDarkness()
        {
        }

        public MapEffectDarkness(float duration, float totalUnrest, Town town) : base(duration, totalUnrest, town)
        {
        }

        public override ulong CreateDataRow()
        {
            // Reuses the row id if this effect was already written during the save.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            var r = new DataRow();
            GameSaveSystem.SaveRow(r, this);

            r.SetMapEffectRow(this);

            return r.id;
        }

        public class DataRow : MapEffectUnrestDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow) + "";
            }

            public override ISaveable Extract()
            {
                // Built with the serialization constructor; all state comes from SetMapEffect.
                var item = new MapEffectDarkness();
                SetMapEffect(item);

                return item;
            }
        }
    }
}
