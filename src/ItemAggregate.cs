/*
 * Pairs one Item with a stack count and builds the label shown for that stack.
 */
using UnityEngine;
using Defiance;

namespace Archmage
{
    public class ItemAggregate
    {
        public int quantity;
        public Item item;

        public string Id
        {
            get
            {
                return item.id;
            }
        }

        public string Name
        {
            get
            {
                return GetName();
            }
        }

        public ItemAggregate()
        {
        }

        public ItemAggregate(Item i, int _qty = 1)
        {
            this.item = i;
            this.quantity = _qty;
        }

        /// <summary>
        /// A single weapon shows its DisplayName and any other single item its GetName; a stack of
        /// several shows the name and count, e.g. quantity 3 gives "name (3)".
        /// </summary>
        private string GetName()
        {
            if (this.quantity == 1)
            {
                if (this.item is Weapon)
                {
                    return this.item.DisplayName;
                }
                return this.item.GetName();
            }
            return string.Format("{0} ({1})", this.item.GetName(), this.quantity);
        }
    }
}
