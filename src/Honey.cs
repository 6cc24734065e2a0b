/*
 * Honey is a recipe-ingredient Item with a newline-joined description. Its save row stores it
 * under its own type name and rebuilds it through the parameterless constructor.
 */
using System;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class Honey : Item
    {
        public Honey() : base()
        {
            itemSpecificText = utility.ElementsToStringOnlyContent("\n",
                "A recipe ingredient.",
                GetDescriptionDurationOfEffect()
            );
        }

        public override UInt64 CreateDataRow()
        {
            // An already visited Honey returns its stored id, so only one row is written for it
            // per save.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            Honey.DataRow dataRow = new Honey.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseItemRow(this);

            return dataRow.id;
        }

        public class DataRow : Item.ItemDataRow
        {
            public DataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(Honey.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                Honey instance = new Honey();
                // SetBaseItem runs after the constructor, on an instance that already has its
                // description.
                this.SetBaseItem(instance);
                return instance;
            }
        }
    }
}
