/*
 * Plain record of one damage adjustment: its source, the damage type it applies to, how it adjusts
 * and by how much. The empty constructor leaves every field at its default.
 */
using UnityEngine;
using Defiance.SaveSystem;

namespace Archmage {
    public class DamageAdjustment {
        public string source = default;
        public DamageType effectType = default;
        public float value = default; 
        public DamageAdjustType type = default;

        public DamageAdjustment() { }
        public DamageAdjustment(string source, DamageType effectType, DamageAdjustType type, float value) {
            this.source = source;
            this.effectType = effectType;
            this.type = type;
            this.value = value;
        }
    }
}
