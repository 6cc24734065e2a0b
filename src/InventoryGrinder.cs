/*
 * Grinds every item in this inventory into products and sends them to the player's inventory. Add
 * and MoveSlotContentsToSlot call GrindInventory after their base work, so grinding follows each
 * insert or move. The data row carries only the base inventory fields.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class InventoryGrinder : Inventory
    {
        public override bool Add(Item item, bool updateUI = true)
        {
            // Grinding runs only after a successful add; a rejected item leaves nothing to grind.
            if (!base.Add(item, updateUI))
            {
                return false;
            }

            GrindInventory();
            return true;
        }

        public override void MoveSlotContentsToSlot(InventorySlot fromSlot, InventorySlot toSlot, int amount)
        {
            base.MoveSlotContentsToSlot(fromSlot, toSlot, amount);
            GrindInventory();
        }

        public void GrindInventory()
        {
            foreach (Item item in GetAllItemReferences(false))
            {
                List<Item> grindedProducts = item.Grind();
                // Bonus roll: when d100 comes up at or below the player's total Grinding stat, one
                // of the products is added to the list a second time. With Grinding 30, a roll of
                // 30 or less yields the extra item.
                if (utility.d100() <= Game.Instance.player.GetTotalStatValue(Stat.Grinding))
                {
                    grindedProducts.Add(grindedProducts.ChooseOne());
                    Game.Instance.Notice("Grinding produced bonus item!", true);
                }

                Game.Instance.player.inventory.Add(grindedProducts, true);
                Game.Instance.Notice(item.GetName() + " grinded down into " + grindedProducts.OutputList(), false);
            }
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseInventoryRow(this);
            return row.id;
        }

        public class DataRow : InventoryDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }
            public override ISaveable Extract()
            {
                InventoryGrinder gem = new InventoryGrinder();
                this.SetBaseInventory(gem);

                return gem;
            }
        }
    }
}
