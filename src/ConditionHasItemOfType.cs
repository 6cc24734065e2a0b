/*
 * Met when the player's inventory reports holding an item of the stored System.Type; the quest and
 * owner are ignored.
 */
using Defiance.SaveSystem;
using System;

#pragma warning disable 0649

namespace Archmage
{
    public class ConditionHasItemOfType : QuestCondition
    {
        [DesignUnsupported]
        public Type itemType;

        public ConditionHasItemOfType(System.Type itemType)
        {
            this.itemType = itemType;
        }

        public override bool IsMet(object self, Quest quest)
        {
            return Game.Instance.player.inventory.HasItemOfType(itemType);
        }
    }
}
