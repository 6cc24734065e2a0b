/*
 * Lets a character's inventory answer lookups and capacity queries across its own slots and the
 * inventories of the creatures from character.GetCreatures(). Each override calls the base
 * Inventory method first. When ignoreAvailability is true or IsAnimalInventoryAccessible allows
 * it, it then visits each creature's inventory. Single-result lookups stop at the first hit, so
 * the character's own slots win over any creature's. List and count queries add creature results
 * onto the base result. The nested data row stores the owner's row id, which FillReference
 * resolves after loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Archmage.Creatures;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class InventoryCharacter : Inventory
    {
        public Character character;

        /// <summary>
        /// Used by the data row's Extract; character stays null until FillReference runs.
        /// </summary>
        [ForSerializationOnly]
        protected InventoryCharacter()
        {
        }

        public InventoryCharacter(Character character)
        {
            this.character = character;
        }

        /// <summary>
        /// Gate for every creature lookup below: false while the character is in a dungeon or the
        /// scene is inside a battle, true otherwise. Callers passing ignoreAvailability true skip
        /// this gate entirely.
        /// </summary>
        protected bool IsAnimalInventoryAccessible()
        {
            if (character.IsInDungeon())
            {
                return false;
            }
            else if (Game.Instance.sceneSetup == SceneSetup.InsideBattle)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Returns the first match from the character's own slots. Only when that is null does it
        /// try each creature in GetCreatures order and return the first non-null result. Creature
        /// inventories are always queried with ignoreAvailability false here.
        /// </summary>
        public override Item GetItemOfType(Type type, bool ignoreAvailability = false)
        {
            Item result = base.GetItemOfType(type, ignoreAvailability);
            if (result != null)
            {
                return result;
            }
            else if (ignoreAvailability || IsAnimalInventoryAccessible())
            {
                foreach (Creature creature in character.GetCreatures())
                {
                    result = creature.inventory.GetItemOfType(type, false);
                    if (result != null)
                    {
                        return result;
                    }
                }
            }

            return null;
        }

        public override Item GetItemWithId(string id, bool ignoreAvailability = false)
        {
            Item result = base.GetItemWithId(id, ignoreAvailability);
            if (result != null)
            {
                return result;
            }
            else if (ignoreAvailability || IsAnimalInventoryAccessible())
            {
                foreach (Creature creature in character.GetCreatures())
                {
                    result = creature.inventory.GetItemWithId(id, false);
                    if (result != null)
                    {
                        return result;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Concatenates matches: the base list for the character's slots, then each accessible
        /// creature's matches in creature order. Nothing is deduplicated, unlike GetAllItemTags.
        /// </summary>
        public override List<Item> GetItemsOfType(Type type, bool ignoreAvailability = false)
        {
            List<Item> list = base.GetItemsOfType(type, ignoreAvailability);
            if (ignoreAvailability || IsAnimalInventoryAccessible())
            {
                foreach (Creature creature in character.GetCreatures())
                {
                    list.AddRange(creature.inventory.GetItemsOfType(type, ignoreAvailability));
                }
            }

            return list;
        }

        public override List<Item> GetItemsWithID(string id, bool ignoreAvailability = false)
        {
            List<Item> list = base.GetItemsWithID(id, ignoreAvailability);
            if (ignoreAvailability || IsAnimalInventoryAccessible())
            {
                foreach (Creature creature in character.GetCreatures())
                {
                    list.AddRange(creature.inventory.GetItemsWithID(id, ignoreAvailability));
                }
            }

            return list;
        }
        public override List<Item> GetItemsWithTag(ItemTag tag, bool ignoreAvailability = false)
        {
            List<Item> list = base.GetItemsWithTag(tag, ignoreAvailability);
            if (ignoreAvailability || IsAnimalInventoryAccessible())
            {
                foreach (Creature creature in character.GetCreatures())
                {
                    list.AddRange(creature.inventory.GetItemsWithTag(tag, ignoreAvailability));
                }
            }

            return list;
        }

        /// <summary>
        /// With 5 items in the character's slots and two creatures holding 3 and 4, the list has 12
        /// entries when creatures are accessible and 5 when they are not.
        /// </summary>
        public override List<Item> GetAllItemReferences(bool ignoreAvailability = false)
        {
            List<Item> list = base.GetAllItemReferences(ignoreAvailability);
            if (ignoreAvailability || IsAnimalInventoryAccessible())
            {
                foreach (Creature creature in character.GetCreatures())
                {
                    list.AddRange(creature.inventory.GetAllItemReferences(ignoreAvailability));
                }
            }

            return list;
        }

        /// <summary>
        /// Builds one aggregate per distinct item id across the character's slots and the
        /// accessible creatures' slots. GetItemAggregateWithId runs only the first time an id
        /// appears in a non-empty slot; the dictionary check skips later slots with that id.
        /// </summary>
        public override List<ItemAggregate> GetAllItemsAsAggregates(bool ignoreAvailability = false)
        {
            Dictionary<string, ItemAggregate> aggregates = new Dictionary<string, ItemAggregate>();
            // With no slot list of its own, the method returns empty at once and never looks at
            // creature inventories.
            if (inventorySlots == null)
            {
                return new List<ItemAggregate>();
            }

            // A copy, so appending creature slots leaves this inventory's inventorySlots
            // unchanged.
            List<InventorySlot> slots = new List<InventorySlot>(inventorySlots);
            if (ignoreAvailability || IsAnimalInventoryAccessible())
            {
                foreach (Creature creature in character.GetCreatures())
                {
                    slots.AddRange(creature.inventory.inventorySlots);
                }
            }

            foreach (InventorySlot slot in slots)
            {
                if (!slot.IsEmpty())
                {
                    // A stack only holds items of one id (see InventoryItemStack.CanAdd), so the
                    // first item names the whole slot.
                    string id = slot.ItemStack.FirstItem.id;
                    if (!aggregates.ContainsKey(id))
                    {
                        ItemAggregate itemAggregate = GetItemAggregateWithId(id, ignoreAvailability);
                        aggregates.Add(itemAggregate.Id, itemAggregate);
                    }
                }
            }

            return aggregates.Values.ToList();
        }

        /// <summary>
        /// Sums the room in every reachable inventory. For example, 10 here plus 4 and 6 in two
        /// creatures gives 20.
        /// </summary>
        public override int GetMaxItemsCouldBeAdded(Item item, bool ignoreAvailability = false)
        {
            int result = base.GetMaxItemsCouldBeAdded(item, ignoreAvailability);
            if (ignoreAvailability || IsAnimalInventoryAccessible())
            {
                foreach (Creature creature in character.GetCreatures())
                {
                    result += creature.inventory.GetMaxItemsCouldBeAdded(item, ignoreAvailability);
                }
            }

            return result;
        }

        public override int GetPartialStackCapacity(Item item, bool ignoreAvailability = false)
        {
            // Unique items never stack, so the answer is 0 before any inventory is asked.
            if (item.unique)
            {
                return 0;
            }

            int retVal = base.GetPartialStackCapacity(item, ignoreAvailability);
            if (ignoreAvailability || IsAnimalInventoryAccessible())
            {
                foreach (Creature creature in character.GetCreatures())
                {
                    retVal += creature.inventory.GetPartialStackCapacity(item, ignoreAvailability);
                }
            }

            return retVal;
        }

        public override List<InventorySlot> GetEmptySlots(bool ignoreAvailability = false)
        {
            List<InventorySlot> list = base.GetEmptySlots(ignoreAvailability);
            if (ignoreAvailability || IsAnimalInventoryAccessible())
            {
                foreach (Creature creature in character.GetCreatures())
                {
                    list.AddRange(creature.inventory.GetEmptySlots(ignoreAvailability));
                }
            }

            return list;
        }

        public override List<InventorySlot> GetAllSlotsWith(string itemID, bool ignoreAvailability = false)
        {
            List<InventorySlot> list = base.GetAllSlotsWith(itemID, ignoreAvailability);
            if (ignoreAvailability || IsAnimalInventoryAccessible())
            {
                foreach (Creature creature in character.GetCreatures())
                {
                    list.AddRange(creature.inventory.GetAllSlotsWith(itemID, ignoreAvailability));
                }
            }

            return list;
        }

        public override InventorySlot GetSlotWithReference(Item item, bool ignoreAvailability = false)
        {
            InventorySlot result = base.GetSlotWithReference(item, ignoreAvailability);
            if (result != null)
            {
                return result;
            }
            else
            {
                if (ignoreAvailability || IsAnimalInventoryAccessible())
                {
                    foreach (Creature creature in character.GetCreatures())
                    {
                        result = creature.inventory.GetSlotWithReference(item, ignoreAvailability);
                        if (result != null)
                        {
                            return result;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Own tags come from a base call with false. Creature tags are merged with
        /// AddRangeDistinct, so a tag shared by several inventories appears once.
        /// </summary>
        public override List<ItemTag> GetAllItemTags(bool ignoreAvailability = false)
        {
            List<ItemTag> list = base.GetAllItemTags(false);
            if (ignoreAvailability || IsAnimalInventoryAccessible())
            {
                foreach (Creature creature in character.GetCreatures())
                {
                    list.AddRangeDistinct(creature.inventory.GetAllItemTags(false));
                }
            }

            return list;
        }

        /// <summary>
        /// If visitedObjects already holds an id for this inventory, that id is returned and no
        /// second row is written.
        /// </summary>
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            InventoryCharacterDataRow row = new InventoryCharacterDataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseInventoryRow(this);

            return row.id;
        }

        /// <summary>
        /// Base fields are restored first, then the owner is looked up by the stored id. The cast
        /// yields null if that id resolves to something other than a Character.
        /// </summary>
        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);
            InventoryCharacterDataRow data = row as InventoryCharacterDataRow;

            character = GameSaveSystem.GetById(data.character) as Character;
        }

        public class InventoryCharacterDataRow : InventoryDataRow
        {
            public ulong character;

            public InventoryCharacterDataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(InventoryCharacterDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // Builds an empty inventory through the serialization constructor and copies the
                // base data onto it; the character is attached later by FillReference.
                InventoryCharacter character = new InventoryCharacter();
                this.SetBaseInventory(character);

                return character;
            }


            public override void SetBaseInventoryRow(Inventory inventory)
            {
                base.SetBaseInventoryRow(inventory);
                InventoryCharacter character = inventory as InventoryCharacter;

                // Any Inventory can be passed in. For one that is not an InventoryCharacter, only
                // the base fields are written and character keeps its default.
                if (character == null)
                {
                    return;
                }

                this.character = character?.character.CreateDataRow() ?? 0;
            }
        }
    }
}
