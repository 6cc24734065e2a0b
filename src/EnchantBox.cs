/*
 * Drives the enchanting window. The player drops in an item, then a spell and an imbued gem for
 * each enchantment row, picks cast options, names the result and enchants it. Inputs are addressed
 * by integer ids that SetInputId sorts into the Ids table, and the per-row lists are kept in step
 * so that index x in each list means row x. Dropped items and gems are stored through the
 * inventory's TakeItem and added back on removal, swap, row trimming or close. The item's existing
 * enchantments appear as Buff values in the spell slots; clearing one makes Enchant remove it, and
 * a row with a new spell and gem becomes a new enchantment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Defiance;

namespace Archmage
{
    public class EnchantBox : UIWindow
    {
        /// <summary>
        /// Parent object for the rows spawned from divEnchantmentRow; each row's option buttons are
        /// spawned from divEnchantmentOption.
        /// </summary>
        public GameObject divEnchantments;
        [Header("Spawned Elements")]
        public GameObject divEnchantmentRow;
        public GameObject divEnchantmentOption;

        // Elements
        class Ids
        {
            /// <summary>
            /// Each single field holds one input id. enchantmentSpells, enchantmentDescriptions,
            /// enchantmentSettings and enchantmentImbuedGems hold one id per row and are indexed
            /// together. enchantmentOptions collects the ids of every row's option buttons.
            /// </summary>
            public int enchantmentSkill;
            public int item;
            public int material;
            public List<int> enchantmentSpells = new List<int>();
            public List<int> enchantmentDescriptions = new List<int>();
            public List<int> enchantmentSettings = new List<int>();
            public List<int> enchantmentOptions = new List<int>();
            public List<int> enchantmentImbuedGems = new List<int>();
            public int resultDescription;
            public int resultName;
            public int enchant;
            public int buttonRandomName;
            public int close;
            public int closeBackground;
        }

        /// <summary>
        /// Stays null until ResetData first runs, which is why OnBeforeClose checks it.
        /// </summary>
        private Ids ids;
        /// <summary>
        /// Spawned row objects, kept parallel to the per-row id lists; UpdateBaseData grows and
        /// trims both together.
        /// </summary>
        private List<GameObject> divEnchantmentRows = new List<GameObject>();

        protected override void OnBeforeClose()
        {
            if(ids == null)
            {
                // The Enchant Box can close before it has finished initializing
                return;
            }

            // Hands the held item and any gems back to the inventory and empties their slots, so
            // nothing the window holds is lost when it closes.
            var itemInput = GetInputById(ids.item);
            if(itemInput != null)
            {
                if(itemInput.value != null)
                {
                    Game.Instance.player.inventory.Add(itemInput.value as Item);
                    itemInput.value = null;
                }

                var gems = GetInputsByIds(ids.enchantmentImbuedGems);
                foreach(var gem in gems)
                {
                    if(gem.value != null)
                    {
                        Game.Instance.player.inventory.Add(gem.value as GemItem);
                        gem.value = null;
                    }
                }
            }
        }

        protected override void ResetData()
        {
            // Starts a fresh id table and registers every child input again, then resets the item
            // slot's image and rebuilds the rows.
            ids = new Ids();
            foreach (var input in GetComponentsInChildren<UIInput>())
            {
                SaveInputData(input);
            }
            GetInputById(ids.item).logic.UpdateImage("inputSlotBack");
            UpdateBaseData();
        }

        protected override void RefreshData()
        {
            // Redraws the base section, then every row's description.
            UpdateBaseData();
            for (int x = 0; x < ids.enchantmentSpells.Count(); x++)
            {
                UpdateEnchantmentData(x);
            }
        }

        protected override void SetInputId(string name, int id)
        {
            // Sorts a registered input into Ids by its name. Single-slot names overwrite the
            // stored id, and per-row names append. Rows must therefore register their inputs in
            // the same order for the lists to stay aligned. Unknown names are ignored.
            switch (name)
            {
                case "EnchantmentSkill":
                    ids.enchantmentSkill = id;
                    break;
                case "Item":
                    ids.item = id;
                    break;
                case "Material":
                    ids.material = id;
                    break;
                case "EnchantmentSpell":
                    ids.enchantmentSpells.Add(id);
                    break;
                case "EnchantmentDescription":
                    ids.enchantmentDescriptions.Add(id);
                    break;
                case "EnchantmentSettings":
                    ids.enchantmentSettings.Add(id);
                    break;
                case "EnchantmentOption":
                    ids.enchantmentOptions.Add(id);
                    break;
                case "EnchantmentGem":
                    ids.enchantmentImbuedGems.Add(id);
                    break;
                case "ResultDescription":
                    ids.resultDescription = id;
                    break;
                case "ResultName":
                    ids.resultName = id;
                    break;
                case "ButtonRandomName":
                    ids.buttonRandomName = id;
                    break;
                case "Enchant":
                    ids.enchant = id;
                    break;
                case "Close":
                    ids.close = id;
                    break;
                case "CloseBackground":
                    ids.closeBackground = id;
                    break;
            }
        }

        public override void OnChildConfirm(int id)
        {
            // The close button and the background both animate the window out.
            if (ids.close == id || ids.closeBackground == id)
            {
                AnimateOut();
            }
            else if (ids.enchantmentSpells.Contains(id))
            {
                var input = GetInputById(id);
                if (input.value == null)
                {
                    Game.Instance.Notice("Click and drag a Spell into this slot to add it.");
                    return;
                }
            }
            else if (ids.enchantmentImbuedGems.Contains(id))
            {
                // Clicking the gem slot of a row that holds an existing enchantment acts as a
                // remove button. It clears both slots, so Enchant later removes that enchantment
                // from the item. The gem's position in its list is the row index used for the
                // spell list.
                int listId = ids.enchantmentImbuedGems.IndexOf(id);
                var spellInput = GetInputById(ids.enchantmentSpells[listId]);
                if (spellInput.value != null && typeof(Buff).IsAssignableFrom(spellInput.value.GetType()))
                {
                    var gemInput = GetInputById(id);
                    gemInput.value = null;
                    gemInput.logic.UpdateImage("inputSlotBack");
                    spellInput.value = null;
                    spellInput.logic.UpdateImage("inputSlotBack");
                    UpdateEnchantmentData(listId);
                    return;
                }
            }
            else if (ids.enchantmentOptions.Contains(id))
            {
                // Selects this option as its group's value, then refreshes the row whose settings
                // input is the option's parent.
                SetGroupParentValue(id);
                UpdateEnchantmentData(ids.enchantmentSettings.IndexOf(GetGroupParentId(id)));
            }
            else if (ids.buttonRandomName == id)
            {
                // Fills the result name with a randomly chosen preset name.
                GetInputById(ids.resultName).logic.UpdateText(utility.Choose("Phil", "Douglas", "Adam"));
            }
            else if (ids.enchant == id)
            {
                Enchant();
            }
        }

        public override void OnChildCancel(int id)
        {
            // Cancelling on the item slot returns the item and rebuilds the window; an empty slot
            // does nothing.
            if (ids.item == id)
            {
                var itemInput = GetInputById(id);
                if (itemInput.value == null)
                {
                    return;
                }
                Game.Instance.player.inventory.Add(itemInput.value as Item);
                ResetData();
            }
            else if (ids.enchantmentSpells.Contains(id))
            {
                var input = GetInputById(id);
                // Existing enchantments cannot be cleared from the spell slot; only a confirm on
                // the row's gem slot removes them.
                if(input.value != null && typeof(Buff).IsAssignableFrom(input.value.GetType()))
                {
                    return;
                }
                input.logic.UpdateImage("inputSlotBack");
                input.value = null;
                // Clearing a spell also removes its option buttons before the row text is
                // refreshed.
                UpdateEnchantmentOptions(id);
                UpdateEnchantmentData(ids.enchantmentSpells.IndexOf(id));
            }
            else if (ids.enchantmentImbuedGems.Contains(id))
            {
                // Cancelling on a filled gem slot returns the gem to the inventory.
                var input = GetInputById(id);
                if (input.value == null)
                {
                    return;
                }
                if (input.value != null)
                {
                    Game.Instance.player.inventory.Add(input.value as Item);
                }
                input.logic.UpdateImage("inputSlotBack");
                input.value = null;
                UpdateEnchantmentData(ids.enchantmentImbuedGems.IndexOf(id));
            }
        }

        public override void OnChildDrop(int id, object piece)
        {
            if (ids.item == id)
            {
                var itemInput = GetInputById(id);
                // The item slot accepts any Item except a GemItem.
                List<Type> exceptions = new List<Type>();
                exceptions.Add(typeof(GemItem));
                if (utility.IsInstanceOfAcceptableType(piece, new List<Type>() { typeof(Item) }, exceptions) == false)
                {
                    Game.Instance.Notice("This slot only accepts Items that are not gems.");
                    return;
                }

                // Any item already held is returned before the new one is stored, so swapping
                // items never loses one.
                if (itemInput.value != null)
                {
                    Game.Instance.player.inventory.Add(itemInput.value as Item);
                }
                var item = piece as Item;

                // The result of TakeItem is stored here, and it is added back to the inventory on
                // close, swap or cancel.
                itemInput.value = Game.Instance.player.inventory.TakeItem(item.id);
                itemInput.valid = true;
                itemInput.logic.UpdateImage(item.GetIcon());
                GetInputById(ids.resultName).logic.UpdateText(item.GetName());
                // Rows are rebuilt first and then filled with the item's existing enchantments.
                UpdateBaseData();
                AddPreexistingEnchantments();
            }
            else if (ids.enchantmentSpells.Contains(id))
            {
                var spellInput = GetInputById(id);
                int listId = ids.enchantmentSpells.IndexOf(id);
                // A row that shows an existing enchantment refuses new spells until that
                // enchantment is cleared.
                if(spellInput.value != null && spellInput.value is Buff)
                {
                    Game.Instance.Notice("This enchantment slot has already been filled. If you would like to use it, remove the existing enchantment first.");
                    return;
                }
                if ((piece is Spell) == false)
                {
                    Game.Instance.Notice("This slot only accepts Spells.");
                    return;
                }

                // The spell itself is stored and is not taken from the inventory, so nothing is
                // returned when it is removed.
                spellInput.value = piece;
                spellInput.valid = true;
                spellInput.logic.UpdateImage((spellInput.value as Spell).icon);
                // Option buttons for the new spell are built before the row text, because the
                // preview reads the chosen option from the settings input.
                UpdateEnchantmentOptions(id);
                UpdateEnchantmentData(listId);
            }
            else if (ids.enchantmentImbuedGems.Contains(id))
            {
                var input = GetInputById(id);
                // The matching spell slot is found by applying this gem's row index to the spell
                // list.
                var spellInput = GetInputById(ids.enchantmentSpells[ids.enchantmentImbuedGems.IndexOf(id)]);
                if(spellInput.value != null && spellInput.value is Buff)
                {
                    Game.Instance.Notice("This enchantment slot has already been filled. If you would like to use it, remove the existing enchantment first.");
                    return;
                }
                // Only imbued GemItems are accepted. The || keeps the GemItem cast from running
                // when the piece is of another type.
                if (utility.IsInstanceOfAcceptableType(piece, new List<Type>() { typeof(GemItem) }) == false
                    || (piece as GemItem).gem.imbued == false)
                {
                    Game.Instance.Notice("This slot only accepts Imbued Gems.");
                    return;
                }
                if (input.value != null)
                {
                    Game.Instance.player.inventory.Add(input.value as Item);
                }
                var gem = piece as GemItem;

                input.value = Game.Instance.player.inventory.TakeItem(gem.id);
                input.valid = true;
                input.logic.UpdateImage(gem.GetIcon());
                UpdateEnchantmentData(ids.enchantmentImbuedGems.IndexOf(id));
            }
        }

        public void UpdateBaseData()
        {
            // Shows the player's total Enchanting stat, then the item's material and slot count.
            GetInputById(ids.enchantmentSkill).logic.UpdateText(string.Format("Enchanting Skill {0}",Game.Instance.player.GetTotalStatValue(Stat.Enchanting)));
            Item item = GetInputById(ids.item).value as Item;
            // slotCount is fixed at 1, so exactly one row is kept, even though the material line
            // reads 0 slots when no item is held.
            int slotCount = 1;
            if(item != null)
            {
                GetInputById(ids.material).logic.UpdateText(string.Format("Material: {0} - {1} Slots", item.material.ToString(), slotCount));
            }
            else
            {
                GetInputById(ids.material).logic.UpdateText(string.Format("Material: NA - 0 Slots"));
            }

            for (int x = 0; x < slotCount; x++)
            {
                // Rows are spawned until there are slotCount of them. The lookups below expect the
                // new row's inputs to already be registered in ids.
                if(x >= divEnchantmentRows.Count)
                {
                    divEnchantmentRows.Add(AddGUIChild(divEnchantments, divEnchantmentRow));
                }
                var spell = GetInputById(ids.enchantmentSpells[x]);
                var imbuedGem = GetInputById(ids.enchantmentImbuedGems[x]);
                UpdateEnchantmentData(x);
            }

            // Surplus rows are trimmed from the end. Their ids leave every per-row list and the
            // option list, any gem in them goes back to the inventory, and the row object is
            // destroyed.
            while(divEnchantmentRows.Count > slotCount)
            {
                var lastIndex = divEnchantmentRows.Count() - 1;
                ids.enchantmentSpells.RemoveAt(lastIndex);
                ids.enchantmentDescriptions.RemoveAt(lastIndex);
                var enchantmentOptions = GetChildIds(ids.enchantmentSettings[lastIndex]);
                ids.enchantmentSettings.RemoveAt(lastIndex);
                foreach (var t in enchantmentOptions)
                {
                    ids.enchantmentOptions.Remove(t);
                }
                var gem = GetInputById(ids.enchantmentImbuedGems[lastIndex]);
                if(gem.value != null)
                {
                    Game.Instance.player.inventory.Add(gem.value as Item);
                }
                ids.enchantmentImbuedGems.RemoveAt(lastIndex);
                RemoveGUIGameObject(divEnchantmentRows[lastIndex]);
                divEnchantmentRows.RemoveAt(lastIndex);
            }

            UpdateResultDescription();
        }

        void AddPreexistingEnchantments()
        {
            var item = GetInputById(ids.item).value as Item;
            if (item == null)
            {
                return;
            }

            // Row x shows the item's enchantment x. Any gem in that row is returned, the Buff goes
            // into the spell slot, its option buttons are cleared, and the gem slot shows a close
            // icon because clicking it removes the enchantment.
            var buffs = item.buffManager.GetEnchantments();

            for (int x = 0, count = divEnchantmentRows.Count; x < count; x++)
            {
                var spell = GetInputById(ids.enchantmentSpells[x]);
                var gem = GetInputById(ids.enchantmentImbuedGems[x]);
                if (x < buffs.Count)
                {
                    if (gem.value != null)
                    {
                        Game.Instance.player.inventory.Add(gem.value as Item);
                        gem.value = null;
                    }
                    spell.value = buffs[x];
                    spell.logic.UpdateImage(buffs[x].icon);
                    UpdateEnchantmentOptions(ids.enchantmentSpells[x]);
                    gem.logic.UpdateImage("close");
                }
                else if(spell.value != null && typeof(Buff).IsAssignableFrom(spell.value.GetType()))
                {
                    spell.value = null;
                    spell.logic.UpdateImage("inputSlotBack");
                    UpdateEnchantmentOptions(ids.enchantmentSpells[x]);
                    gem.logic.UpdateImage("inputSlotBack");
                }
                UpdateEnchantmentData(x);
            }
        }

        void UpdateEnchantmentData(int listId)
        {
            if (listId >= ids.enchantmentSpells.Count)
            {
                return;
            }
            var spell = GetInputById(ids.enchantmentSpells[listId]);
            var description = GetInputById(ids.enchantmentDescriptions[listId]);
            var settings = GetInputById(ids.enchantmentSettings[listId]);
            var imbuedGem = GetInputById(ids.enchantmentImbuedGems[listId]);
            // A row holding an existing enchantment shows that Buff's title, power and
            // description, then returns without refreshing the result text.
            if (spell.value != null && typeof(Buff).IsAssignableFrom(spell.value.GetType()))
            {
                var buff = spell.value as Buff;
                description.logic.UpdateText(string.Format("{0} - Power {1}{2}",Tag.Title(buff.name),buff.power,BuffUIText.GetFullBuffDescription(buff)));
                return;
            }
            if(spell.value == null && imbuedGem.value == null)
            {
                description.logic.UpdateText(string.Format("Add a spell and an imbued gem to set up an enchantment."));
            }
            else if(spell.value == null)
            {
                description.logic.UpdateText(string.Format("Add a spell to set up an enchantment."));
            }
            else if(imbuedGem.value == null)
            {
                description.logic.UpdateText(string.Format("Add an imbued gem to set up an enchantment."));
            }
            else
            {
                // With both pieces present, the row previews the enchantment that
                // Spell.GetEnchantment builds from the spell, the gem and the option selected in
                // the settings input.
                var buff = Spell.GetEnchantment(spell.value as Spell, (imbuedGem.value as GemItem).gem, new List<CastOption>() { settings.value as CastOption });
                description.logic.UpdateText(string.Format("{0} - Power {1}{2}", Tag.Title(buff.name), buff.power, BuffUIText.GetFullBuffDescription(buff)));
            }
            UpdateResultDescription();
        }

        /// <summary>
        /// Builds the text for the finished item: first the item's non-enchantment buffs, then for
        /// each row either its existing enchantment or the previewed new one. Rows with only a
        /// spell or only a gem add nothing.
        /// </summary>
        void UpdateResultDescription()
        {
            if(GetInputById(ids.item) == null)
            {
                GetInputById(ids.resultDescription).logic.UpdateText(null);
                return;
            }
            string description = "";
            if (GetInputById(ids.item).value != null)
            {
                var bonusBuffs = (GetInputById(ids.item).value as Item).buffManager.GetNonEnchantments();
                foreach (var buff in bonusBuffs)
                {
                    description += BuffUIText.GetFullBuffDescription(buff);
                }
            }
            for (int x = 0, count = ids.enchantmentSpells.Count(); x < count; x++)
            {
                var spell = GetInputById(ids.enchantmentSpells[x]);
                var settings = GetInputById(ids.enchantmentSettings[x]);
                var imbuedGem = GetInputById(ids.enchantmentImbuedGems[x]);
                if (spell.value != null && typeof(Buff).IsAssignableFrom(spell.value.GetType()))
                {
                    description += BuffUIText.GetFullBuffDescription((spell.value as Buff));
                    continue;
                }
                else if (spell.value != null && imbuedGem.value != null)
                {
                    var buff = Spell.GetEnchantment(spell.value as Spell, (imbuedGem.value as GemItem).gem, new List<CastOption>() { settings.value as CastOption });
                    description += BuffUIText.GetFullBuffDescription(buff);
                }
            }
            GetInputById(ids.resultDescription).logic.UpdateText(description);
        }

        /// <summary>
        /// Rebuilds the option buttons under the settings input of the row that owns this spell
        /// slot. Existing buttons are always removed. New ones are created only for a Spell, one
        /// per cast option, and the first option in each group becomes that group's selected value.
        /// </summary>
        public void UpdateEnchantmentOptions(int id)
        {
            var spell = GetInputById(id);
            var settings = GetInputById(ids.enchantmentSettings[ids.enchantmentSpells.IndexOf(id)]);

            foreach (Transform child in settings.gameObject.transform)
            {
                RemoveGUIGameObject(child.gameObject);
            }

            if (spell == null || spell.value == null || spell.value is Buff)
            {
                return;
            }

            Spell s = spell.value as Spell;
            settings.value = null;
            for (int x = 0, count = s.castOptionGroups.Count(); x < count; x++)
            {
                UIInputData parentOption = null;
                for (int y = 0, ycount = s.castOptionGroups[x].castOptions.Count(); y < ycount; y++)
                {
                    var option = s.castOptionGroups[x].castOptions[y];
                    var newOptionId = AddGUIChild(settings.gameObject, divEnchantmentOption).GetComponentInChildren<UIInput>().id;
                    var newOption = GetInputById(newOptionId);
                    newOption.value = option;
                    newOption.logic.UpdateImage(option.icon);
                    UpdateGroupChild(newOption.id, settings.value);
                    if (y == 0)
                    {
                        parentOption = newOption;
                    }
                }
                if (parentOption != null)
                {
                    SetGroupParentValue(parentOption.id);
                }
            }
        }

        public void Enchant()
        {
            // Every check runs before anything changes, so a rejected attempt leaves the item and
            // the slots as they were.
            if(GetInputById(ids.item).value == null)
            {
                Game.Instance.Notice("You must put in an item to enchant.");
                return;
            }

            Item item = GetInputById(ids.item).value as Item;

            List<Buff> enchantmentBuffs = new List<Buff>();
            var existingEnchantments = item.buffManager.GetEnchantments();
            List<Buff> buffsToRemove = new List<Buff>();
            for (int x = 0, count = ids.enchantmentSpells.Count(); x < count; x++)
            {
                var spell = GetInputById(ids.enchantmentSpells[x]);
                var settings = GetInputById(ids.enchantmentSettings[x]);
                var imbuedGem = GetInputById(ids.enchantmentImbuedGems[x]);
                // Rows with an existing enchantment are kept unchanged. In any other row, the
                // item's enchantment at the same index is queued for removal. A row with only one
                // of spell and gem aborts, a row with both adds a new enchantment, and an empty
                // row adds nothing.
                if(spell.value == null ||typeof(Buff).IsAssignableFrom(spell.value.GetType()) == false)
                {
                    if(x < existingEnchantments.Count)
                    {
                        buffsToRemove.Add(existingEnchantments[x]);
                    }
                    if(spell.value != null || imbuedGem.value != null)
                    {
                        if (spell.value == null)
                        {
                            Game.Instance.Notice(string.Format("You cannot enchant with only a Spell or a Gem. If you do not want to use Enchantment Slot {0}, right click on the Gem to remove it.", x + 1));
                            return;
                        }
                        else if (imbuedGem.value == null)
                        {
                            Game.Instance.Notice(string.Format("You cannot enchant with only a Spell or a Gem. If you do not want to use Enchantment Slot {0}, right click on the Spell to remove it.", x + 1));
                            return;
                        }
                        else
                        {
                            enchantmentBuffs.Add(Spell.GetEnchantment(spell.value as Spell, (imbuedGem.value as GemItem).gem, new List<CastOption>() { settings.value as CastOption }));
                        }
                    }
                }
            }

            if(enchantmentBuffs.Count() == 0)
            {
                Game.Instance.Notice("You cannot enchant without at least one Spell and one Gem.");
                return;
            }

            Item i = item;
            // The time cost is one day per buff active on the item before the change, so two
            // active buffs pass two days.
            Game.Instance.PassHours(WorldDate.hoursPerDay * i.buffManager.ActiveBuffs.Count());
            foreach(var buff in buffsToRemove)
            {
                i.buffManager.RemoveBuff(buff);
            }
            foreach (var buff in enchantmentBuffs)
            {
                i.buffManager.AddBuff(buff);
            }
            // The result is renamed, credited to the player, dated and given a new id, then added
            // to the player's inventory.
            i.name = GetInputById(ids.resultName).logic.GetText();
            i.creator = Game.Instance.player.NameEx;
            i.createdDate = Game.Instance.Now;
            i.id = Game.Instance.GetNextId().ToString();

            Game.Instance.player.inventory.Add(i);

            // The Enchanting skill rises by one when the d100 roll is at most 30 per new
            // enchantment, so with one new enchantment a roll of 30 or lower succeeds.
            if (utility.d100() <= 30 * enchantmentBuffs.Count())
            {
                Game.Instance.player.AdjustStat(Stat.Enchanting, 1);
            }

            Game.Instance.Notice(string.Format("{0} enchanted successfully.", i.GetName()));

            ResetData();
        }
    }
}
