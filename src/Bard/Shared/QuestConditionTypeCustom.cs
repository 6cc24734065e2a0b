/*
 * Custom condition ids with explicit values grouped in numeric bands, so moving or inserting a
 * member keeps every other id. None is 0 and the default.
 */
namespace Archmage.Bard.Shared {
    public enum QuestConditionTypeCustom {
        None,

        // DQ
        HasAmuletDQ = 10,
        HasRenegadeNotesDQ = 11,
        Within4HexesTown1DQ = 20,
        Within4HexesTown2DQ = 21,
        /// <summary>
        /// The amounts in the HasGold names are not their values: HasGold200, HasGold250 and
        /// HasGold500 are 25, 26 and 27.
        /// </summary>
        HasGold200 = 25,
        HasGold250 = 26,
        HasGold500 = 27,
        HasEnteredChapterhouseWithLardred = 30,
        HasEnteredLardredHometown = 40,
        IsAtDungeonDQ = 50,
        IsAtATown = 51,
        IsAtADestroyedTown = 52,
        IsInDungeon = 53,
        IsAtDungeon = 54,

        // Starter Quests
        HasBeen4Weeks = 101,
        HasBeen10Weeks = 102,
        HasBeen20Weeks = 103,
        /// <summary>
        /// No member uses 104, so a new id in this band can take it or any other unused number.
        /// </summary>
        HasNotBeen10Weeks = 105,
        HasNotMetLardred = 110,
        HasNotFoundJournal = 111,
        HasNotKilledRogueMage = 112,

        // Repeatable Quest
        HasKilledEnough = 200,
        HasCollectedEnough = 201,

        // Continuous Quest
        HasGoblinEncounterTriggered = 210,
    }
}
