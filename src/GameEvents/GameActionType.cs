namespace Archmage.GameEvents
{
    /// <summary>
    /// Tracks the various actions that an ongoing game event can have an effect on.
    /// </summary>
    public static class GameActionType
    {
        /// <summary>
        /// Actions are matched by their text, so renaming a value changes which action an event
        /// runs.
        /// </summary>
        public const string AddBuff = "AddBuff";
        public const string AdjustWellbeing = "AdjustWellbeing";
        public const string AdjustGold = "AdjustGold";
        public const string AdjustNourishment = "AdjustNourishment";
        public const string PassTime = "PassTime";
        public const string HealInjury = "HealInjury";
        public const string Die = "Die";
        public const string AdjustHP = "AdjustHP";
        /// <summary>
        /// Each value is the same text as its constant name.
        /// </summary>
        public const string Impregnation = "Impregnation";
    }
}
