/*
 * Values run 0 to 14 in listed order; IsCharacterAlive is 8 here but 2 in QuestConditionFormType,
 * so converting between the two must match names, not cast numbers.
 */
namespace Archmage.Bard.Shared {
    public enum QuestConditionType {
        AlwaysTrue,
        HasItem,
        HasItemOfType,
        HasStamina,
        IsAtLocation,
        IsTalkingToNPC,
        Custom,
        PreviousQuestCompleted,
        IsCharacterAlive,
        IsCharacterDead,
        CustomConstraint,
        InventoryCheck,
        PhaseTimerExpired,
        MenuItemSelected,
        IsPlayerInLocation,
    }
}
