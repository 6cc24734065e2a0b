/*
 * Declares one resistance stat per damage kind. They share ResistanceStat, which derives a battle
 * object's starting resistance from its health component and caps the reported amount. The seven
 * subclasses differ only in their names.
 */
using System;

namespace Archmage.Combat
{
    public class ArcaneResistance : ResistanceStat
    {
        public override string GetName() => "Arcane Resistance";
        public override string GetDisplayName() => "Arcane Resistance";
    }

    public class CelestialResistance : ResistanceStat
    {
        public override string GetName() => "Celestial Resistance";
        public override string GetDisplayName() => "Celestial Resistance";
    }

    public class EarthResistance : ResistanceStat
    {
        public override string GetName() => "Earth Resistance";
        public override string GetDisplayName() => "Earth Resistance";
    }

    public class FireResistance : ResistanceStat
    {
        public override string GetName() => "Fire Resistance";
        public override string GetDisplayName() => "Fire Resistance";
    }

    public class IceResistance : ResistanceStat
    {
        public override string GetName() => "Ice Resistance";
        public override string GetDisplayName() => "Ice Resistance";
    }

    public class PhysicalResistance : ResistanceStat
    {
        public override string GetName() => "Physical Resistance";
        public override string GetDisplayName() => "Physical Resistance";
    }

    public class StormResistance : ResistanceStat
    {
        public override string GetName() => "Storm Resistance";
        public override string GetDisplayName() => "Storm Resistance";
    }

    public abstract class ResistanceStat : StatData
    {
        public const float resistToResistanceScaleFactor = 0.5f;
        public const int maxResistancePercent = 100;

        /// <summary>
        /// Halves the health component's base resistance for this stat and truncates toward zero,
        /// so a base of 45 gives 22.5 and then 22. With no HealthComponent, the null-conditional
        /// yields 0.
        /// </summary>
        protected override int GetBattleObjectInitialValue(BattleObject battleObject, Archmage.DataStructure.Context context) => (int)((battleObject.Get<HealthComponent>()?.GetBaseResistance(this)).GetValueOrDefault() * resistToResistanceScaleFactor);
        /// <summary>
        /// Caps only from above: a computed 130 reports 100, while negative amounts pass through
        /// unchanged.
        /// </summary>
        public override int GetAmount(BattleObject battleObject, Character character, Archmage.DataStructure.Context context) => Math.Min(base.GetAmount(battleObject, character, context), maxResistancePercent);
    }
}
