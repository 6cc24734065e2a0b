/*
 * Effect form kinds numbered 0 to 18 from None; shared names differ in number from
 * QuestEffectType, for example GainItem is 7 here but 25 there.
 */
namespace Archmage.Bard.Shared {
    public enum QuestEffectFormType {
        None,
        CustomQuestEffect,
        FindNPC,
        GainGold,
        LearnSpell,
        IncreaseStat,
        GainSchoolXP,
        GainItem,
        Relationship,
        VariableInt,
        JobExp,
        RemoveItems,
        SpawnCombat,
        SpawnEncounter,
        SelectTeacher,
        SpawnTower,
        SetTowerLockStatus,
        ModifyScriptVariable,
        MagicXPBook,
    }
}
