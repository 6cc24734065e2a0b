/*
 * Collects shared string constants for combat: key names for values kept in a battle context,
 * names of context methods, and the words used for buff type, permanency and duration. Readers and
 * writers must use the same string, so changing a value here changes the key for every place that
 * refers to the field. Keys are plain strings, so matching is by exact, case-sensitive text.
 */
using Archmage.DataStructure;

namespace Archmage.Combat
{
    /// <summary>
    /// Names under which battle data such as the battle itself, damage instances, target lists and
    /// cast level is stored in a context.
    /// </summary>
    public static class BattleContextVariables
    {
        public static readonly string Battle = "battle";
        public static readonly string Damage = "damageInstance";
        public static readonly string Companions = "companions";
        public static readonly string AllEnemies = "allEnemies";
        public static readonly string Player = "player";
        public static readonly string Source = "source";

        public static readonly string AllTargets = "alltargets";
        public static readonly string PrimaryTargets = "primaryTargets";
        public static readonly string SecondaryTargets = "secondaryTargets";

        public static readonly string MissedTarget = "missedTargetDictionary";

        public static readonly string CastLevel = "castLevel";
        public static readonly string SpellSchoolPower = "spellSchoolPower";
        public static readonly string PrimaryTargetSpots = "primaryTargetSpots";
        public static readonly string SecondaryTargetSpots = "secondaryTargetSpots";
    }

    /// <summary>
    /// Names used to look up methods through a context.
    /// </summary>
    public static class CombatContextMethods
    {
        public static readonly string GetBuffStacks = "getBuffStacks";
        public static readonly string GetPlayerMainWeapon = "getPlayerMainWeapon";
        public static readonly string GetRandomEmptySpot = "getRandomEmptySpot";

        public static readonly string IsEnemyAdjacent = "isEnemyAdjacent";
    }

    /// <summary>
    /// Type is Buff or Debuff, permanency has four levels from Transient to Forever, and duration
    /// is Turn or Manual.
    /// </summary>
    public static class CombatBuffValue
    {
        public static readonly string TypeBuff = "Buff";
        public static readonly string TypeDebuff = "Debuff";

        public static readonly string PermanencyTransient = "Transient";
        public static readonly string PermanencyBattle = "Battle";
        public static readonly string PermanencyWorld = "World";
        public static readonly string PermanencyForever = "Forever";

        public static readonly string DurationTurn = "Turn";
        public static readonly string DurationManual = "Manual";
    }
}
