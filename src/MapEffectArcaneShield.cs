/*
 * A protection effect that adds nothing to MapEffectProtection and only supplies its own save row.
 * CreateDataRow fills the row through SetMapEffectRow; Extract builds an empty shield and copies
 * the row back with SetMapEffect.
 */
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class MapEffectArcaneShield : MapEffectProtection
    {
        [ForSerializationOnly]
        public MapEffectArcaneShield()
        {
        }

        public MapEffectArcaneShield(float duration, float militaryBoost) : base(duration, militaryBoost)
        {
        }

        public override ulong CreateDataRow()
        {
            // An already saved shield returns its existing row id instead of writing a second row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            var r = new DataRow();
            GameSaveSystem.SaveRow(r, this);

            r.SetMapEffectRow(this);

            return r.id;
        }

        public class DataRow : MapEffectProtection.MapEffectProtectionDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                // Records this nested type's name as the row type.
                rowType = typeof(DataRow) + "";
            }

            public override ISaveable Extract()
            {
                var item = new MapEffectArcaneShield();
                SetMapEffect(item);

                return item;
            }
        }
    }
}
