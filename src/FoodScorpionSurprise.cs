/*
 * Defines a food that acts in two ways. UseInternal removes the player's Poison-type buffs, and
 * Init sets a "ration" Skill buff for WorldDate.hoursPerWeek, passing 100 and
 * Stat.ResistancePoison. The nested DataRow saves this item and restores it.
 */
using UnityEngine;
using System;
using Defiance.SaveSystem;
namespace Archmage {
    public class FoodScorpionSurprise : Food {
        /// <summary>
        /// The random argument is ignored. The call works on Game.Instance.player, not on whoever
        /// holds the item, and removal is by BuffType.Poison.
        /// </summary>
        protected override void UseInternal(System.Random random = null)
        {
            Game.Instance.player.RemoveBuffByType(BuffType.Poison);
        }

        public override void Init() {
            buff = Buff.CreateGenericBuff(BuffType.Skill, WorldDate.hoursPerWeek, this, "ration", 100, Stat.ResistancePoison);
        }

        public class DataRow : Food.FoodDataRow {
            public DataRow() {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var ex = new FoodScorpionSurprise();
                SetBaseItem(ex);
                return ex;
            }
        }

        public override ulong CreateDataRow()
        {
            // An item already found in visitedObjects returns its stored id, so it gets no second
            // row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            var d = new DataRow();
            GameSaveSystem.SaveRow(d, this);
            d.SetBaseItemRow(this);

            return d.id;
        }
    }
}
