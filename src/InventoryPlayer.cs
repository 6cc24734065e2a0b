/*
 * The player's inventory, which extends the character inventory with the contents of the player's
 * mage towers and sizes itself from the character's strength. Each lookup, count and slot query
 * first asks the base inventory and then each tower returned by GetAccessibleTowers. Single-item
 * queries stop at the first hit, while list and number queries combine the results from all
 * sources. Which towers count depends on ignoreAvailability: all of the player's towers when it is
 * true, otherwise only the tower at the player's current location while the player mage tower
 * scene is set up. Adds and removes are logged with their outcome, and the minimum slot count is
 * carried through saves.
 */
using Defiance;
using Defiance.SaveSystem;
using System.Collections.Generic;
using System.Linq;
using QFSW.QC;
using Archmage.ChunkyMageTower;

namespace Archmage
{
    public class InventoryPlayer : InventoryCharacter
    {
        /// <summary>
        /// This is the slot count when there is no character and the base that strength bonuses are
        /// added to; of the three sizing fields, only this one is written to the save.
        /// </summary>
        public int playerMinSlots = 16;
        /// <summary>
        /// Each full multiple of this much strength adds newSlotsAmount slots.
        /// </summary>
        int strengthThreshold = 10;
        int newSlotsAmount = 8;

        #region ( Setup )

        [ForSerializationOnly]
        protected InventoryPlayer() { }

        public InventoryPlayer(Character character) : base(character)
        {

        }

        protected override void Init()
        {
            base.Init();
            // Assigned after base.Init runs, so whatever depth the base sets is replaced by 32 for
            // the player.
            maxSlotDepth = 32;
        }

        #endregion ( Set up )

        #region ( Inventory access)

        /// <summary>
        /// Builds the list of towers that queries may reach. The list is empty when availability is
        /// not ignored and the player has no current location, when no tower is at that location,
        /// or when another scene is set up.
        /// </summary>
        List<MageTower> GetAccessibleTowers(bool ignoreAvailability)
        {
            List<MageTower> towers = new List<MageTower>();

            if (ignoreAvailability)
                towers = MageTowers.GetMyTowers();
            else
            {
                Location loc = Game.Instance.player.currentLocation;
                if (loc == null)
                    return towers;

                MageTower tower = MageTowers.GetMageTower(loc);
                // Being at a tower's location is not enough: the tower counts only while the scene
                // setup is the player's mage tower.
                if (tower != null && Game.Instance.sceneSetup == SceneSetup.PlayerMageTower)
                    towers.Add(tower);
            }

            return towers;
        }

        public override Item GetItemOfType(System.Type type, bool ignoreAvailability = false)
        {
            // For single-item lookups, the character's own inventory wins, and towers are searched
            // only when it returns null, in the order GetAccessibleTowers lists them.
            var retItem = base.GetItemOfType(type, ignoreAvailability);
            if (retItem != null)
                return retItem;

            foreach (var tower in GetAccessibleTowers(ignoreAvailability))
            {
                var towerInv = tower.GetInventory();
                if (towerInv != null)
                {
                    retItem = towerInv.GetItemOfType(type, ignoreAvailability);
                    if (retItem != null)
                        return retItem;
                }
            }

            return null;
        }

        public override Item GetItemWithId(string id, bool ignoreAvailability = false)
        {
            var retItem = base.GetItemWithId(id, ignoreAvailability);
            if (retItem != null)
                return retItem;

            foreach (var tower in GetAccessibleTowers(ignoreAvailability))
            {
                var towerInv = tower.GetInventory();
                if (towerInv != null)
                {
                    retItem = towerInv.GetItemWithId(id, ignoreAvailability);
                    if (retItem != null)
                        return retItem;
                }
            }

            return null;
        }

        public override List<Item> GetItemsOfType(System.Type type, bool ignoreAvailability = false)
        {
            // Results from each accessible tower are appended to the list returned by the base
            // call, so items from the character inventory come first.
            var retItems = base.GetItemsOfType(type, ignoreAvailability);
            foreach (var tower in GetAccessibleTowers(ignoreAvailability))
            {
                var towerInv = tower.GetInventory();
                if (towerInv != null)
                    retItems.AddRange(towerInv.GetItemsOfType(type, ignoreAvailability));
            }

            return retItems;
        }

        public override List<Item> GetItemsWithID(string id, bool ignoreAvailability = false)
        {
            var retItems = base.GetItemsWithID(id, ignoreAvailability);
            foreach (var tower in GetAccessibleTowers(ignoreAvailability))
            {
                var towerInv = tower.GetInventory();
                if (towerInv != null)
                    retItems.AddRange(towerInv.GetItemsWithID(id, ignoreAvailability));
            }

            return retItems;
        }

        public override List<Item> GetItemsWithTag(ItemTag tag, bool ignoreAvailability = false)
        {
            var retItems = base.GetItemsWithTag(tag, ignoreAvailability);
            foreach (var tower in GetAccessibleTowers(ignoreAvailability))
            {
                var towerInv = tower.GetInventory();
                if (towerInv != null)
                    retItems.AddRange(towerInv.GetItemsWithTag(tag, ignoreAvailability));
            }

            return retItems;
        }

        public override List<Item> GetAllItemReferences(bool ignoreAvailability = false)
        {
            var retItems = base.GetAllItemReferences(ignoreAvailability);
            foreach (var tower in GetAccessibleTowers(ignoreAvailability))
            {
                var towerInv = tower.GetInventory();
                if (towerInv != null)
                    retItems.AddRange(towerInv.GetAllItemReferences(ignoreAvailability));
            }

            return retItems;
        }

        /// <summary>
        /// Unlike the other queries, this builds aggregates from raw slots rather than from a base
        /// result. It includes the slots of the player's creatures when ignoreAvailability is true
        /// or IsAnimalInventoryAccessible allows it.
        /// </summary>
        public override List<ItemAggregate> GetAllItemsAsAggregates(bool ignoreAvailability = false)
        {
            var itemDict = new Dictionary<string, ItemAggregate>();
            // With no slots of its own, the method returns an empty list without looking at
            // creatures or towers.
            if (inventorySlots == null)
                return new List<ItemAggregate>();

            var allSlots = new List<InventorySlot>(inventorySlots);
            if (ignoreAvailability || IsAnimalInventoryAccessible())
            {
                foreach (var creature in Game.Instance.player.GetCreatures())
                {
                    allSlots.AddRange(creature.inventory.inventorySlots);
                }
            }

            foreach (var tower in GetAccessibleTowers(ignoreAvailability))
            {
                var towerInv = tower.GetInventory();
                if (towerInv != null)
                {
                    allSlots.AddRange(towerInv.inventorySlots);
                }
            }

            // Each distinct item id is aggregated once: the first non-empty slot holding an id
            // triggers GetItemAggregateWithId for it, and later slots with that id are skipped.
            // For example, slots holding A, B and A produce two aggregates, one for A and one for
            // B.
            foreach (var slot in allSlots)
            {
                if (!slot.IsEmpty())
                {
                    var id = slot.ItemStack.FirstItem.id;
                    if (!itemDict.ContainsKey(id))
                    {
                        var aggregate = GetItemAggregateWithId(id, ignoreAvailability);
                        itemDict.Add(aggregate.Id, aggregate);
                    }
                }
            }

            return itemDict.Values.ToList();
        }

        public override int GetMaxItemsCouldBeAdded(Item item, bool ignoreAvailability = false)
        {
            // Capacities add up across sources: if the base inventory could take 5 more of the
            // item and one accessible tower 3 more, the result is 8.
            var maxItems = base.GetMaxItemsCouldBeAdded(item, ignoreAvailability);
            foreach (var tower in GetAccessibleTowers(ignoreAvailability))
            {
                var towerInv = tower.GetInventory();
                if (towerInv != null)
                    maxItems += towerInv.GetMaxItemsCouldBeAdded(item, ignoreAvailability);
            }

            return maxItems;
        }

        public override int GetPartialStackCapacity(Item item, bool ignoreAvailability = false)
        {
            // Unique items report no partial-stack capacity at all, so neither the base inventory
            // nor any tower is asked.
            if (item.unique)
                return 0;

            var capacity = base.GetPartialStackCapacity(item, ignoreAvailability);
            foreach (var tower in GetAccessibleTowers(ignoreAvailability))
            {
                var towerInv = tower.GetInventory();
                if (towerInv != null)
                    capacity += towerInv.GetPartialStackCapacity(item, ignoreAvailability);
            }

            return capacity;
        }

        public override List<InventorySlot> GetEmptySlots(bool ignoreAvailability = false)
        {
            // Empty slots from towers are appended after the character's own empty slots.
            List<InventorySlot> retSlots = base.GetEmptySlots(ignoreAvailability);
            foreach (var tower in GetAccessibleTowers(ignoreAvailability))
            {
                var towerInv = tower.GetInventory();
                if (towerInv != null)
                    retSlots.AddRange(towerInv.GetEmptySlots(ignoreAvailability));
            }

            return retSlots;
        }

        public override List<InventorySlot> GetAllSlotsWith(string itemID, bool ignoreAvailability = false)
        {
            var slots = base.GetAllSlotsWith(itemID, ignoreAvailability);
            foreach (var tower in GetAccessibleTowers(ignoreAvailability))
            {
                var towerInv = tower.GetInventory();
                if (towerInv != null)
                    slots.AddRange(towerInv.GetAllSlotsWith(itemID, ignoreAvailability));
            }

            return slots;
        }

        public override InventorySlot GetSlotWithReference(Item item, bool ignoreAvailability = false)
        {
            // Looks in the character inventory first and only then in each accessible tower,
            // returning the first slot found or null.
            var retSlot = base.GetSlotWithReference(item, ignoreAvailability);
            if (retSlot != null)
                return retSlot;

            foreach (var tower in GetAccessibleTowers(ignoreAvailability))
            {
                var towerInv = tower.GetInventory();
                if (towerInv != null)
                {
                    retSlot = towerInv.GetSlotWithReference(item, ignoreAvailability);
                    if (retSlot != null)
                        return retSlot;
                }
            }

            return null;
        }

        public override List<ItemTag> GetAllItemTags(bool ignoreAvailability = false)
        {
            var retTags = base.GetAllItemTags(ignoreAvailability);
            foreach (var tower in GetAccessibleTowers(ignoreAvailability))
            {
                var towerInv = tower.GetInventory();
                if (towerInv != null)
                    retTags.AddRangeDistinct(towerInv.GetAllItemTags());
            }

            return retTags;
        }

        #endregion ( Inventory access )


        public override bool Add(Item item, bool updateUI = true)
        {
            // The base result is returned unchanged; this override only adds a log line for
            // success or failure.
            bool success = base.Add(item, updateUI);
            if (success)
            {
                Player.Log($"Added {item} to the player's inventory.");
                return success;
            }

            Player.Log($"Failed to add {item} to the player's inventory.");
            return success;
        }

        public override bool Remove(Item item)
        {
            bool success = base.Remove(item);
            if (success)
            {
                Player.Log($"Removed {item} from the player's inventory.");
                return success;
            }

            Player.Log($"Failed to remove {item} from the player's inventory.");
            return success;
        }

        protected override int GetNumberOfSlots()
        {
            // With no character there is no strength to read, so the minimum is used.
            if (character == null)
                return playerMinSlots;
            // Strength counts in whole steps. With the defaults, strength 25 gives 25 / 10 = 2
            // intervals, so 16 + 2 * 8 = 32 slots. Strength 9 gives 0 intervals and the 16-slot
            // minimum.
            int numberOfIntervals = (int)(character.GetTotalStatValue(Stat.Strength) / strengthThreshold);

            return playerMinSlots + (numberOfIntervals * newSlotsAmount);
        }

        #region ( Data Storage )

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            var row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            // Registering the id here means that any nested CreateDataRow call reaching this
            // inventory again while the base fields are written gets this id back instead of
            // creating a new row.
            GameSaveSystem.visitedObjects.Add(this, row.id);
            //End before any more fields are set.
            row.SetBaseInventoryRow(this);

            return row.id;
        }

        public class DataRow : InventoryCharacterDataRow
        {
            public int playerMinSlots;

            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // Built with the protected serialization constructor; SetBaseInventory, overridden
                // below, restores the base fields and playerMinSlots.
                var inventory = new InventoryPlayer();
                SetBaseInventory(inventory);
                return inventory;
            }

            /// <summary>
            /// Extends the base row fill with playerMinSlots. strengthThreshold and newSlotsAmount
            /// are not saved and take their field defaults after loading.
            /// </summary>
            public override void SetBaseInventoryRow(Inventory inventory)
            {
                base.SetBaseInventoryRow(inventory);

                var playerInventory = inventory as InventoryPlayer;
                playerMinSlots = playerInventory.playerMinSlots;
            }

            protected override void SetBaseInventory(Inventory inventory)
            {
                base.SetBaseInventory(inventory);

                (inventory as InventoryPlayer).playerMinSlots = playerMinSlots;
            }
        }

        /// <summary>
        /// Adds nothing beyond the base reference resolution.
        /// </summary>
        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);
        }

        #endregion ( Data Storage )
    }
}
