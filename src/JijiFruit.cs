/*
 * JijiFruit is a recipe-ingredient Item whose description is a fixed line plus
 * GetDescriptionDurationOfEffect. The nested DataRow lets the save system write it out and rebuild
 * it.
 */
using System;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class JijiFruit : Item
    {
        public JijiFruit() : base()
        {
            itemSpecificText = utility.ElementsToStringOnlyContent("\n",
                "A recipe ingredient.",
                GetDescriptionDurationOfEffect()
            );
        }

        public override UInt64 CreateDataRow()
        {
            // If this JijiFruit was already saved during this pass, its stored id is returned and
            // nothing new is written.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            JijiFruit.DataRow dataRow = new JijiFruit.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseItemRow(this);

            return dataRow.id;
        }

        public class DataRow : Item.ItemDataRow
        {
            public DataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                // rowType is set to "Archmage.JijiFruit+DataRow", the nested type's full name.
                rowType = typeof(JijiFruit.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                JijiFruit instance = new JijiFruit();
                this.SetBaseItem(instance);
                return instance;
            }
        }
    }
}
