/*
 * Met when the inventory holds the item in the named quest variable at least quantity times, one
 * by default.
 */
#pragma warning disable 0649

namespace Archmage
{
    public class ConditionHasItem : QuestCondition
    {
        public string itemVariable;
        public int quantity;

        public ConditionHasItem(string item, int quantity = 1)
        {
            itemVariable = item;
            this.quantity = quantity;
        }

        public override bool IsMet(object self, Quest quest)
        {
            Item item = quest.GetVariable<Item>(itemVariable);
            // Presence is checked first, so even a quantity of zero needs the item held.
            if (!Game.Instance.player.inventory.HasItemWithId(item.id))
                return false;
            return Game.Instance.player.inventory.GetQuantity(item.id) >= quantity;
        }
    }
}
