/*
 * A drinkable gear item whose use kills the player when it sits in a player-owned inventory, plus
 * the row type that saves and restores it. CreateDataRow writes an Acid to the save system and
 * DataRow.Extract rebuilds one on load, both going through the shared base-item row helpers.
 */
using System;
using Archmage.Combat;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public class Acid : Gear
    {
        public Acid()
            : base()
        {
            int lifeMin = 2;
            int lifeMax = 3;
            itemSpecificText = $"Makes an acid pool on ground {lifeMin}-{lifeMax} rounds, causes X damage and lowers armor Y each turn.";
        }

        public override string UseDescription()
        {
            return "Drink";
        }

        protected override void UseInternal(System.Random random = null)
        {
            // Using an Acid held in any other inventory does nothing.
            if (inventory.IsPlayerOwned())
            {
                Game.Instance.player.Die(Game.Instance.Now, "Drank " + GetName());
            }
        }

        [Serializable]
        public class Parameters
        {
            public int cost = 10;
            public int minLifetime = 2;
            public int maxLifetime = 3;
        }

        public class DataRow : Item.ItemDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                Acid item = new Acid();
                SetBaseItem(item);
                return item;
            }
        }

        public override ulong CreateDataRow()
        {
            // An object already written during this save returns its recorded id, so one item
            // shared by several references yields a single row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            Acid.DataRow row = new Acid.DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseItemRow(this);
            return row.id;
        }
    }


}
