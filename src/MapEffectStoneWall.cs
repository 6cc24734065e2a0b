/*
 * A protection barrier whose damage intake depends on the school of the incoming spell. Earth
 * damage is multiplied and Storm damage divided by the same constant before the base pool absorbs
 * it. Saving and loading reuse the protection row, which carries the remaining pool.
 */
using Defiance.SaveSystem;
using static Archmage.MapEffectProtection;

namespace Archmage
{
    public class MapEffectStoneWall : MapEffectProtection
    {
        [ForSerializationOnly]
        public MapEffectStoneWall()
        {

        }

        public MapEffectStoneWall(float duration, float militaryBoost) : base(duration, militaryBoost)
        {
        }

        public override float DamageBarrier(float damage, Spell spell = null)
        {
            // Damage with no spell, or from any other school, reaches the pool unchanged.
            if (spell != null)
            {
                if (spell.school == School.Earth)
                {
                    // Scaling happens before absorption, so the excess returned is in scaled
                    // units. For a modifier of 2 and a pool of 30, 20 Earth damage counts as 40
                    // and 10 is returned.
                    damage *= Constants.mapEffectProtectionModifier;
                }
                else if (spell.school == School.Storm)
                {
                    damage /= Constants.mapEffectProtectionModifier;
                }
            }

            return base.DamageBarrier(damage, spell);
        }


        /// <summary>
        /// Reuses the recorded id if this wall was already written. Otherwise it registers a new
        /// row and copies the remaining pool into it.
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

        public class DataRow : MapEffectProtectionDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // The remaining pool is restored by SetMapEffect, so a partly broken wall loads
                // partly broken.
                MapEffectStoneWall mapEffectStoneWall = new MapEffectStoneWall();
                SetMapEffect(mapEffectStoneWall);
                return mapEffectStoneWall;
            }
        }
    }
}
