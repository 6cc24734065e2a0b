/*
 * Bonemeal is a plain Item whose description joins a fixed sentence and
 * GetDescriptionDurationOfEffect with a newline. Its nested DataRow lets the save system write it
 * and rebuild it as a Bonemeal.
 */
using System;
using System.Linq;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class Bonemeal : Item
    {
        public Bonemeal() : base()
        {
            // The separator comes first, followed by the pieces to join.
            itemSpecificText = utility.ElementsToStringOnlyContent("\n",
                "A powdery recipe ingredient made from the grinding of bones.",
                GetDescriptionDurationOfEffect()
            );
        }

        public override UInt64 CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            Bonemeal.DataRow dataRow = new Bonemeal.DataRow();
            GameSaveSystem.SaveRow(dataRow, this);

            dataRow.SetBaseItemRow(this);

            return dataRow.id;
        }

        public class DataRow : Item.ItemDataRow
        {
            public DataRow() : base()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(Bonemeal.DataRow).ToString();
            }

            /// <summary>
            /// Extract runs the constructor, so the description comes from code; SetBaseItem then
            /// applies the saved item fields to that instance.
            /// </summary>
            public override ISaveable Extract()
            {
                Bonemeal instance = new Bonemeal();
                this.SetBaseItem(instance);
                return instance;
            }
        }
    }
}
