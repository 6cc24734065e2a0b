/*
 * Serializable spawn tables that turn item templates into items. An ItemSpawnPack rolls each
 * ItemAvailability entry against d100, adds items from its child packs, repeats until Min items
 * exist and trims to Max. ItemSpawnPackAvailability looks up a named pack and keeps one random
 * item from that pack's output for each successful roll, so packs can nest.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Defiance;
using Archmage.ItemSystem;

namespace Archmage
{
    [Serializable]
    public class ItemAvailability
    {
        public string ItemTemplateId;
        public int Rolls = 1;
        public int Chance = 100;
    }

    [Serializable]
    public class ItemSpawnPack
    {
        public string Id;
        public string Label;
        public ItemAvailability[] Items;
        public ItemSpawnPackAvailability[] ChildSpawnPacks;
        public int Min = 0;
        public int Max = 0;

        public List<Item> CreateItems()
        {
            var items = new List<Item>();

            var attempts = 0;
            // With Min set, whole passes repeat until the count reaches Min, capped at 100 passes;
            // every pass appends to the same list, so the count can overshoot Min.
            if (this.Min != 0)
            {
                while (items.Count < this.Min && attempts < 100)
                {
                    attempts++;
                    this.PopulateItems(items);
                }
            }
            else
            {
                this.PopulateItems(items);
            }

            // A Max of 0 means no cap; otherwise only the first Max items are kept, e.g. 7 items
            // with Max 5 keep items 0 to 4.
            if (this.Max != 0 && items.Count > this.Max)
            {
                items = items.GetRange(0, this.Max);
            }

            return items;
        }

        private void PopulateItems(List<Item> items)
        {
            foreach (ItemAvailability item in this.Items)
            {
                for(int i = 0; i < item.Rolls; i++)
                {
                    if(utility.d100() <= item.Chance)
                    {
                        var product = Item.CreateByTemplateId(item.ItemTemplateId);
                        items.Add(product);
                    }                    
                }
            }

            foreach (ItemSpawnPackAvailability childPack in this.ChildSpawnPacks)
            {
                var childItems = childPack.CreatePackItems();
                items.AddRange(childItems);
            }
        }
    }

    [Serializable]
    public class ItemSpawnPackAvailability
    {
        public string SpawnPack;
        public int Rolls;
        public int Chance;

        public List<Item> CreatePackItems()
        {
            var pack = Items.GetItemSpawnPack(this.SpawnPack);
            var results = new List<Item>();
            for (int i = 0; i < this.Rolls; i++)
            {
                if (utility.d100() <= this.Chance)
                {
                    var creature = pack.CreateItems();
                    if (creature.Count > 0)
                    {
                        // Only one item from each generated pack is kept per successful roll, so
                        // Rolls bounds how many items this child adds.
                        results.Add(creature.ChooseOne());
                    }
                }
            }

            return results;
        }
    }

    [Serializable]
    public class ItemSpawnPackSet
    {
        public List<ItemSpawnPack> Items;
    }
}
