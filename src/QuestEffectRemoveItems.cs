/*
 * Removes a number of items of one type from the player's inventory, with the type named as a
 * class in the Archmage namespace.
 */
using System;
using System.Collections.Generic;
using Defiance;


namespace Archmage
{
    public class QuestEffectRemoveItems : QuestEffect
    {
        public string itemType;
        public int amount = 0;


        public QuestEffectRemoveItems(string itemType, int amount)
        {
            this.itemType = itemType;
            this.amount = amount;
        }

        public override void Execute(Quest quest)
        {
            // An itemType of "X" is looked up as "Archmage.X". Without an assembly-qualified name,
            // Type.GetType searches only the calling assembly and the core library, and returns
            // null if the type is not found there.
            Type type = Type.GetType("Archmage." + itemType);
            if (type == null)
            {
                DLogger.Error($"Unable to find item type {itemType}");
                return;
            }

            Game.Instance.player.inventory.Remove(type, amount);
        }
    }
}
