/*
 * Removes one specific item, read from a quest variable, from the player's inventory a set number
 * of times.
 */
using System.Collections.Generic;
using Defiance;


namespace Archmage
{
    public class QuestEffectRemovePlayerItem : QuestEffect
    {
        public string itemVariable;
        public int quantity = 1;


        public QuestEffectRemovePlayerItem(string itemVariable, int quantity = 1)
        {
            this.itemVariable = itemVariable;
            this.quantity = quantity;
        }

        public override void Execute(Quest quest)
        {
            Item item = quest.GetVariable<Item>(itemVariable);
            // Remove is called once per unit of quantity with the same item, so a quantity of zero
            // or less removes nothing.
            for (int i = 0; i < quantity; i++)
            {
                Game.Instance.player.inventory.Remove(item);
            }
        }
    }
}
