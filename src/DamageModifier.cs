/*
 * A percentage adjustment for one damage type. The save system writes it as a DataRow and rebuilds
 * it through Extract. Two static tables map damage types to icon names and to display names.
 */
using System.Collections.Generic;
using UnityEngine;
using Archmage;
using Defiance.SaveSystem;

#pragma warning disable 0618
namespace Archmage {
    public class DamageModifier : ISaveable {
        [Design] public DamageType type = default;
        [Design] public float adjustByPercent = default;

        /// <summary>
        /// Icon names used by EnemyResistanceUI; Celestial has no entry here, so its row keeps
        /// its own icon.
        /// </summary>
        public static Dictionary<DamageType, string> effectIcons = new Dictionary<DamageType, string>() {
            {DamageType.Arcane, "arcaneschool"},
            {DamageType.Ice, "waterschool"},
            {DamageType.Earth, "earthschool"},
            {DamageType.Storm, "airschool"},
            {DamageType.Fire, "fireschool"},
            {DamageType.Physical, "axe"},
        };

        /// <summary>
        /// Unlike the icon table, this one also names Celestial, so every listed type has a display
        /// name.
        /// </summary>
        public static Dictionary<DamageType, string> EffectTypeNames = new Dictionary<DamageType, string>() {
            { DamageType.Arcane, "Arcane"},
            { DamageType.Fire, "Fire"},
            { DamageType.Ice, "Ice"},
            { DamageType.Earth, "Earth"},
            { DamageType.Storm, "Storm"},
            { DamageType.Physical, "Physical"},
            { DamageType.Celestial, "Celestial"}
        };

        /// <summary>
        /// Stores the damage type as an int; the constructor takes a fresh save id and records this
        /// row type's name.
        /// </summary>
        public class DataRow : BaseDataRow {
            public int type;
            public float adjustByPercent;

            public DataRow() {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DamageModifier.DataRow).ToString();
            }

            /// <summary>
            /// Casts the stored int back to DamageType and copies the percentage into a new
            /// modifier.
            /// </summary>
            public override ISaveable Extract() {
                return new DamageModifier() {
                    type = (DamageType)type,
                    adjustByPercent = adjustByPercent
                };
            }
        }

        /// <summary>
        /// If this object was already saved in the current pass, its earlier row id is returned, so
        /// shared references produce a single row.
        /// </summary>
        public virtual ulong CreateDataRow() {
            if(GameSaveSystem.visitedObjects.ContainsKey(this)) {
                return GameSaveSystem.visitedObjects[this];
            }

            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.type = (int)type;
            row.adjustByPercent = adjustByPercent;

            return row.id;
        }

        /// <summary>
        /// A modifier holds no object references, so there is nothing to restore after loading.
        /// </summary>
        public virtual void FillReference(BaseDataRow row) { }

        public DamageModifier() { }
        public DamageModifier(DamageType type, float amount) {
            this.type = type;
            this.adjustByPercent = amount;
        }
    }
}
