/*
 * One damage instance: an amount, its damage types, an optional buff source and a miss flag,
 * saveable through the save system.
 */
using System.Collections.Generic;
using System.Linq;
using Archmage;
using Defiance.SaveSystem;

namespace Archmage {
    public class Damage : ISaveable {
        public List<DamageType> type = new List<DamageType>();
        public float value;
        public Buff buff;
        public bool didMiss;

        /// <summary>
        /// SourceName falls back to a fixed phrase when no buff is attached; IsDealingDamage needs
        /// a positive value and no miss.
        /// </summary>
        public string SourceName => buff?.name ?? "an unknown assailant";
        public bool IsDealingDamage => value > 0 && didMiss == false;

        [ForSerializationOnly]
        private Damage() { }
        
        /// <summary>
        /// This overload appends to the default list, while the params overload replaces it with a
        /// new list.
        /// </summary>
        public Damage(float damage, List<DamageType> effectTypes) {
            this.value = damage;
            this.type.AddRange(effectTypes);
        }

        public Damage(float damage, params DamageType[] effectTypes) {
            this.value = damage;
            this.type = effectTypes.ToList();
        }

        /// <summary>
        /// Only a Buff source is recorded; any other source leaves buff unchanged.
        /// </summary>
        public void ApplySource(object source) {
            if(source is Buff) {
                buff = source as Buff;
            }
        }
    }
}
