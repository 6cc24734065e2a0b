/*
 * A piece of gear that, when used outside towns and with the hex map closed, creates a new
 * Campsite under the player's current location and travels there. It saves as an ItemDataRow under
 * its own row type and restores the base item fields on load.
 */
using UnityEngine;
using System;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class ItemCamp : Gear
    {
        public ItemCamp()
        {
            this.quality = 50;
            this.knownSkillRequired = 1;
            // While loading, the constructor returns before createdDate is stamped with the
            // current game time.
            if (ApplicationMaster.isLoading)
            {
                return;
            }
            createdDate = Game.Instance.Now;
        }

        protected override void UseInternal(System.Random random = null)
        {
            // The campsite's parent is set to the current location before TravelTo moves the
            // player into it.
            Campsite campsite = new Campsite();
            campsite.ParentLocation = Game.Instance.player.currentLocation;
            Game.Instance.TravelTo(campsite, false, true);
        }

        /// <summary>
        /// The town check and the open hex-map check come first; only when both pass do the base
        /// Gear rules decide.
        /// </summary>
        public override bool IsUsable()
        {
            if (Game.Instance.player.currentLocation.isTown)
            {
                return false;
            }
            if (HUDController.Instance.IsHexMapShowing)
            {
                return false;
            }
            return base.IsUsable();
        }

        public override ulong CreateDataRow()
        {
            if(GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseItemRow(this);
            return row.id;
        }

        public class DataRow : Item.ItemDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var itemCamp = new ItemCamp();
                SetBaseItem(itemCamp);
                return itemCamp;
            }
        }
    }
}
