/*
 * Keeps static registries for the item system: every live Item in insertion order, classic
 * ItemTemplates by Id, NewItemTemplates by guid, and spawn packs both by id and in load order.
 * Classic templates that are not yet registered load on demand from Data/ItemTemplates JSON in
 * Resources. ReHookUp swaps each item's template references for the registered instances with the
 * same Id or guid, so the registries should be filled before it runs. DisposeData empties the
 * definition registries and DisposeInstances disposes the items; neither one calls the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.ItemSystem
{
    // This class tracks the set of all item and item template data. It functions mostly as a dictionary for the item templates, items, etc.
    public static class Items
    {
        // Tracks all items in the order they were added.
        static List<Item> itemsByOrder = new List<Item>();

        /// <summary>
        /// Returned for a null or empty template id; its own Id is null.
        /// </summary>
        public static ItemTemplate DefaultTemplate = new ItemTemplate { Id = null };

        // Maps template ids directly to templates.
        static Dictionary<string, ItemTemplate> itemTemplatesById = new Dictionary<string, ItemTemplate>();

        static List<ItemSpawnPack> itemSpawnPacksInOrder = new List<ItemSpawnPack>();
        static Dictionary<string, ItemSpawnPack> itemSpawnPacksById = new Dictionary<string, ItemSpawnPack>();
        
        public const string TempWeaponId = "1";
        public const string TempBodyArmorId = "2";

        /// <summary>
        /// The same item can be added more than once; RemoveItem removes only its first occurrence.
        /// </summary>
        public static void AddItem(Item item)
        {
            itemsByOrder.Add(item);
        }

        public static void RemoveItem(Item item)
        {
            itemsByOrder.Remove(item);
        }

        static Dictionary<string, NewItemTemplate> newItemTemplatesByGuid = new Dictionary<string, NewItemTemplate>();

        public static void AddNewItemTemplate(NewItemTemplate itemTemplate) 
        {
            var id = itemTemplate.guid;
            // Templates with no guid are skipped, and a later template with the same guid replaces
            // the earlier one.
            if (id == null) return;

            newItemTemplatesByGuid[id] = itemTemplate;
        }

        public static NewItemTemplate TryGetNewItemTemplate(string templateId)
        {
            if (string.IsNullOrEmpty(templateId))
                return null;

            newItemTemplatesByGuid.TryGetValue(templateId, out var template);
            return template;
        }

        public static ItemTemplate TryGetItemTemplate(string templateId)
        {
            if (string.IsNullOrEmpty(templateId))
                return DefaultTemplate;
            
            itemTemplatesById.TryGetValue(templateId, out var template);
            if (template == null)
            {
                // On a miss the template is read from Resources as Data/ItemTemplates/<id> and
                // registered under the Id stored in its JSON; if no asset exists, null is
                // returned.
                var temp = Resources.Load<TextAsset>("Data/ItemTemplates/" + templateId);
                if (temp != null)
                {
                    template = JsonUtility.FromJson<ItemTemplate>(temp.text);
                    AddItemTemplate(template);
                }
                Resources.UnloadAsset(temp);

            }
            return template;
        }

        public static void AddItemTemplate(ItemTemplate itemTemplate)
        {
            // Overwrites any template with the same Id; a null Id throws because dictionary keys
            // cannot be null.
            itemTemplatesById[itemTemplate.Id] = itemTemplate;
        }

        public static void AddSpawnPack(ItemSpawnPackSet data)
        {
            foreach (var pack in data.Items)
            {
                // A repeated pack id replaces the earlier pack in the lookup, while the ordered
                // list keeps both packs.
                itemSpawnPacksById[pack.Id] = pack;
                itemSpawnPacksInOrder.Add(pack);
            }
        }

        public static void ReHookUp()
        {
            foreach (var item in itemsByOrder)
            {
                if (item.template != null)
                {
                    var templateId = item.template.Id;
                    // For example, an item holding a copy with Id "7" ends up pointing at the
                    // registered "7" template, or at null if none can be found.
                    item.template = TryGetItemTemplate(templateId);
                }
            }

            foreach (var item in itemsByOrder)
            {
                if (item.newItemTemplate != null)
                {
                    var templateId = item.newItemTemplate?.guid;
                    // newItemTemplate is looked up by guid here, matching the registry's key.
                    if (templateId != null)
                        item.newItemTemplate = TryGetNewItemTemplate(templateId);
                }
            }
        }

        public static void DisposeData()
        {
            itemTemplatesById.Clear();
            newItemTemplatesByGuid.Clear();
            itemSpawnPacksById.Clear();
            itemSpawnPacksInOrder.Clear();
        }

        public static void DisposeInstances()
        {
            // Iterates over a copy, so the list can change while items are disposed.
            foreach (var item in itemsByOrder.ToList())
            {
                item.Dispose();
            }

            itemsByOrder.Clear();
        }

        public static ItemSpawnPack GetItemSpawnPack(string id)
        {
            if (!itemSpawnPacksById.TryGetValue(id, out var pack))
            {
                throw new Exception($"Could not get item spawn pack for id: {id}");
            }
            return pack;
        }
    }

    /// <summary>
    /// Serializable so that JsonUtility can fill these public fields from template JSON.
    /// </summary>
    [Serializable]
    public class ItemTemplate
    {
        public string Id;
        public string Name;
        public int Cost;
        public bool IsUsableOnSelf;
        public string Icon; // some pointer to an icon resource
        public string[] BuffIds;
        public string[] ApplicableToItemIds;
        public string FlavorText;
        public string HelpText;
    }

	public class NewItemTemplate : TemplateWithEvaluatesAndTriggers
	{
		/// <summary>
		/// Both values are read from the underlying template data on each access; guid comes from
		/// its designDataName entry, and id is null when the data has none.
		/// </summary>
		public string guid => GetTemplateValue<string>("designDataName");
        public string id => GetTemplateValueOrDefault<string>("id", null);

        public NewItemTemplate(string folderPath) : base(folderPath) { }

		protected override void Validate()
		{
		}
	}
}
