/*
 * Options for one opening of the item picker: the type to gather, the accept callback, the prompt,
 * an optional filter, extra sources and button sounds.
 */
using System;
using TMPro;

namespace Archmage
{
    public class FilteredItemPickerData
    {
        public Type type;
        public Action<Item> callback;
        public string promptText = "Select an Item";
        public Func<Item, bool> filterPredicate;
        public bool useGroundInventory;
        public bool includeMountItems;
        public string cancelClickedSFX = "";
        public string acceptClickedSFX = "";   
    }
}
