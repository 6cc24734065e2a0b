/*
 * Gathers fixed identifier strings under readable names for combat stats such as accuracy, dodge
 * chance, initiative and protection, so other code can refer to each stat by field instead of
 * repeating the raw string. The fields are static readonly, so each is set once and shared by
 * every caller.
 */
namespace Archmage.Combat
{
public static class CombatGuidAlias
    {
        public static readonly string damageDealtIncrease = "b6f0ec02e2834e0586ba3291f9cf4625";
        public static readonly string damageTakenIncrease = "c6f0ec02e2834e0586ba3291f9cf4625";
        public static readonly string criticalChance = "d6f0ec02e2834e0586ba3291f9cf4625";
        public static readonly string criticalDamage = "e6f0ec02e2834e0586ba3291f9cf4625";
        public static readonly string accuracy = "f6f0ec02e2834e0586ba3291f9cf4625";
        public static readonly string dodgeChance = "b6a0ec02e2834e0586ba3291f9cf4625";
        public static readonly string initiative = "b6b0ec02e2834e0586ba3291f9cf4625";
        public static readonly string Penetration = "b6c0ec02e2834e0586ba3291f9cf4625";
        public static readonly string Resistance = "b6d0ec02e2834e0586ba3291f9cf4625";
        public static readonly string protection = "b6e0ec02e2834e0586ba3291f9cf4625";
    }
}
