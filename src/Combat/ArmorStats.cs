/*
 * Declares the action-point, Ara and per-damage-type immunity stats as StatData subclasses, each
 * giving the name used for lookup, a display name and, for most, a starting value for a battle
 * object. Most AP stats read that value from the APData.instance singleton, and most Ara stats
 * read it from AraData.instance. The value is read each time GetBattleObjectInitialValue runs, not
 * when the stat instance is built, so those singletons must be ready before battle objects are set
 * up. Every class here hides itself from the core tab, either in its own constructor or through
 * ImmunityStat, and three also bind themselves to a Stat enum value.
 */
using Archmage.DataStructure;

namespace Archmage.Combat
{
    public class APIncrease : StatData
    {
        /// <summary>
        /// GetName is the key that Stats.Find(string) matches without regard to case, so "ap
        /// increase" finds this class. The display string differs only in letter case and plays no
        /// part in that lookup.
        /// </summary>
        public override string GetName() => "AP Increase";
        public override string GetDisplayName() => "Ap Increase";
        protected override int GetBattleObjectInitialValue(BattleObject battleObject, Context context) => APData.instance.increasePerRound;

        public APIncrease()
        {
            showInCoreTab = false;
        }
    }

    public class AraIncrease : StatData
    {
        public override string GetName() => "Ara Increase";
        public override string GetDisplayName() => "Ara Increase";
        protected override int GetBattleObjectInitialValue(BattleObject battleObject, Context context) => AraData.instance.araGain;

        public AraIncrease()
        {
            showInCoreTab = false;
            // Ties this stat to Stat.ManaGainedPerRound. Its lookup name stays "Ara Increase",
            // which is what Stats.Find(string) compares against.
            stat = Stat.ManaGainedPerRound;
        }
    }

    public class BonusAP : StatData
    {
        /// <summary>
        /// No GetBattleObjectInitialValue override here, so the starting value comes from
        /// StatData's own implementation rather than from APData.
        /// </summary>
        public override string GetName() => "Bonus AP";
        public override string GetDisplayName() => "Bonus AP";

        public BonusAP()
        {
            showInCoreTab = false;
        }
    }

    /// <summary>
    /// Immunity classes add only names and the DamageType they answer for. GetDamageType, not the
    /// name string, is what links each one to a kind of damage.
    /// </summary>
    public class ArcaneImmunity : ImmunityStat
    {
        public override string GetName() => "Arcane Immunity";
        public override string GetDisplayName() => "Arcane Immunity";
        public override DamageType GetDamageType() => DamageType.Arcane;
    }

    public class CelestialImmunity : ImmunityStat
    {
        public override string GetName() => "Celestial Immunity";
        public override string GetDisplayName() => "Celestial Immunity";
        public override DamageType GetDamageType() => DamageType.Celestial;
    }

    public class EarthImmunity : ImmunityStat
    {
        public override string GetName() => "Earth Immunity";
        public override string GetDisplayName() => "Earth Immunity";
        public override DamageType GetDamageType() => DamageType.Earth;
    }

    public class FireImmunity : ImmunityStat
    {
        public override string GetName() => "Fire Immunity";
        public override string GetDisplayName() => "Fire Immunity";
        public override DamageType GetDamageType() => DamageType.Fire;
    }

    public class IceImmunity : ImmunityStat
    {
        public override string GetName() => "Ice Immunity";
        public override string GetDisplayName() => "Ice Immunity";
        public override DamageType GetDamageType() => DamageType.Ice;
    }

    public class MaxAP : StatData
    {
        public override string GetName() => "Max AP";
        public override string GetDisplayName() => "Max AP";
        /// <summary>
        /// Takes the cap straight from APData.instance.maxAP, so changing that field changes the
        /// value for battle objects initialised after the change.
        /// </summary>
        protected override int GetBattleObjectInitialValue(BattleObject battleObject, Context context) => APData.instance.maxAP;

        public MaxAP()
        {
            showInCoreTab = false;
        }
    }

    public class MaxAraGain : StatData
    {
        public override string GetName() => "Max Ara Gained";
        public override string GetDisplayName() => "Max Ara Gained";
        protected override int GetBattleObjectInitialValue(BattleObject battleObject, Context context) => AraData.instance.maxAraGain;

        public MaxAraGain()
        {
            showInCoreTab = false;
        }
    }

    public class MaxAra : StatData
    {
        public override string GetName() => "Max Ara";
        public override string GetDisplayName() => "Max Ara";
        protected override int GetBattleObjectInitialValue(BattleObject battleObject, Context context) => AraData.instance.maxAra;

        public MaxAra()
        {
            showInCoreTab = false;
            // Bound to Stat.MaxMana, while its lookup name "Max Ara" is what name-based searches
            // must use.
            stat = Stat.MaxMana;
        }
    }

    public class MaxBonusAP : StatData
    {
        public override string GetName() => "Max Bonus AP";
        public override string GetDisplayName() => "Max Bonus AP";
        protected override int GetBattleObjectInitialValue(BattleObject battleObject, Context context) => APData.instance.maxBonusAP;

        public MaxBonusAP()
        {
            showInCoreTab = false;
        }
    }

    public class PenaltyAP : StatData
    {
        public override string GetName() => "Penalty AP";
        public override string GetDisplayName() => "Penalty AP";
        /// <summary>
        /// Penalties start at zero for every battle object, whatever APData holds.
        /// </summary>
        protected override int GetBattleObjectInitialValue(BattleObject battleObject, Context context) => 0;

        public PenaltyAP()
        {
            showInCoreTab = false;
        }
    }

    public class PenaltyAra : StatData
    {
        public override string GetName() => "Penalty Ara";
        public override string GetDisplayName() => "Penalty Ara";
        /// <summary>
        /// Starts at zero for every battle object, independent of AraData.
        /// </summary>
        protected override int GetBattleObjectInitialValue(BattleObject battleObject, Context context) => 0;

        public PenaltyAra()
        {
            showInCoreTab = false;
        }
    }

    public class PhysicalImmunity : ImmunityStat
    {
        public override string GetName() => "Physical Immunity";
        public override string GetDisplayName() => "Physical Immunity";
        public override DamageType GetDamageType() => DamageType.Physical;
    }

    public class StartingAP : StatData
    {
        public override string GetName() => "Starting AP";
        public override string GetDisplayName() => "Starting AP";
        protected override int GetBattleObjectInitialValue(BattleObject battleObject, Context context) => APData.instance.startingAP;

        public StartingAP()
        {
            showInCoreTab = false;
            // Shares Stat.BattleStartAP with BattleStartAPStat. Stats.Find(Stat.BattleStartAP)
            // searches for "BattleStartAPStat", so that lookup resolves to the other class, not to
            // this one named "Starting AP".
            stat = Stat.BattleStartAP;
        }
    }

    public class StartingAra : StatData
    {
        public override string GetName() => "Starting Ara";
        public override string GetDisplayName() => "Starting Ara";
        protected override int GetBattleObjectInitialValue(BattleObject battleObject, Context context) => AraData.instance.startingAra;

        public StartingAra()
        {
            showInCoreTab = false;
        }
    }

    public class StormImmunity : ImmunityStat
    {
        public override string GetName() => "Storm Immunity";
        public override string GetDisplayName() => "Storm Immunity";
        public override DamageType GetDamageType() => DamageType.Storm;
    }
}
