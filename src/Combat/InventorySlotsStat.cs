/*
 * Defines the Inventory Slots stat: the constructor binds it to Stat.InventorySlots, and the
 * overrides give its internal and display names.
 */
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    public class InventorySlotsStat : StatData
    {
        public override string GetName()
        {
            return "InventorySlotsStat";
        }

        public override string GetDisplayName()
        {
            return "Inventory Slots";
        }

        public InventorySlotsStat()
        {
            stat = Stat.InventorySlots;
        }
    }
}
