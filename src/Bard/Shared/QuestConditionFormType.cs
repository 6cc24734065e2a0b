/*
 * Condition form kinds, with None = 0 as the default; six names also appear in QuestConditionType
 * but carry different numbers there.
 */
namespace Archmage.Bard.Shared {
    public enum QuestConditionFormType {
        None,
        CustomQuestCondition,
        IsCharacterAlive,
        IsCharacterDead,
        CustomConstraint,
        InventoryCheck,
        MenuItemSelected,
        IsPlayerInLocation,
    }
}
