/*
 * Holds a damage-absorbing pool on a map effect. militaryBoost starts at the constructor value.
 * DamageBarrier drains it and passes on whatever it cannot absorb, and IsBroken reports when it is
 * used up. The nested data row copies the remaining pool to and from a save row, so a loaded
 * barrier keeps its partly spent amount.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public abstract class MapEffectProtection: MapEffect
    {
        protected float militaryBoost;

        [ForSerializationOnly]
        public MapEffectProtection()
        {

        }

        public MapEffectProtection(float duration, float militaryBoost) : base(duration)
        {
            this.militaryBoost = militaryBoost;
        }

        public float GetProtectionAmount()
        {
            return militaryBoost;
        }

        /// <summary>
        /// Absorbs as much damage as the pool holds and returns the overflow. With a pool of 30,
        /// damage 50 empties it and returns 20, while damage 10 leaves 20 and returns 0. The spell
        /// argument plays no part here; overrides such as the stone wall act on it.
        /// </summary>
        public virtual float DamageBarrier(float damage, Spell spell = null)
        {
            if(damage > militaryBoost)
            {
                float excess = damage - militaryBoost;
                militaryBoost = 0;
                return excess;
            }
            else
            {
                militaryBoost -= damage;
                return 0;
            }
        }

        /// <summary>
        /// Uses &lt;= so a pool driven exactly to zero counts as broken.
        /// </summary>
        public bool IsBroken()
        {
            return militaryBoost <= 0;
        }

        public abstract class MapEffectProtectionDataRow : MapEffectDataRow
        {
            public float militaryBoost;

            public override void SetMapEffect(MapEffect effect)
            {
                base.SetMapEffect(effect);
                (effect as MapEffectProtection).militaryBoost = militaryBoost;
            }

            public override void SetMapEffectRow(MapEffect effect)
            {
                base.SetMapEffectRow(effect);
                MapEffectProtection barrier = effect as MapEffectProtection;
                militaryBoost = barrier.militaryBoost;
            }
        }
    }
}
