/*
 * ItemMeat is the shared base for the meat items. RefreshDescriptionState builds their common "A
 * recipe ingredient." text, and ItemMeatDataRow is the row type that each meat's own DataRow
 * extends.
 */
using System;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class ItemMeat : Item
    {
        public ItemMeat() : base() { }

        /// <summary>
        /// None of the meat subclasses shown here defines a description of its own, so this
        /// override supplies their text.
        /// </summary>
        protected override void RefreshDescriptionState()
        {
            itemSpecificText = utility.ElementsToStringOnlyContent("\n",
                "A recipe ingredient.",
                GetDescriptionDurationOfEffect()
            );
        }

        public override UInt64 CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            ItemMeat.ItemMeatDataRow dataRow = new ItemMeat.ItemMeatDataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseItemRow(this);

            return dataRow.id;
        }

        public class ItemMeatDataRow : Item.ItemDataRow
        {
            public ItemMeatDataRow() : base()
            {
                // A derived row's constructor runs this one first and then sets id and rowType
                // again, so these values remain only on a plain ItemMeatDataRow.
                id = GameSaveSystem.GetNextId();
                rowType = typeof(ItemMeat.ItemMeatDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                ItemMeat instance = new ItemMeat();
                this.SetBaseItem(instance);
                return instance;
            }
        }
    }
}
