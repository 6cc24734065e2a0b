/*
 * Runs the town well, a building that is always open and whose start menu offers only tossing one
 * gold coin in or leaving. A toss moves one gold from the player into the well's inventory and
 * redraws the menu. Damage marks the well damaged with a random reopening offset, and Destroy only
 * damages it. CreateDataRow and BuildingDataRow save and restore only the base location data, with
 * no fields of their own.
 */
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class TownWell : Building
    {
        public List<Item> curedDiseaseItems = new List<Item>();
        public List<Item> diseaseOutbreakItems = new List<Item>();

        /// <summary>
        /// Sets hours from 0 to 24 and needs no one to answer the door, so a visit always goes
        /// straight to the start menu.
        /// </summary>
        public TownWell()
        {
            name = "Well";
            menuPrompt = "Well";
            this.helpText = "Source of Water";
            this.canVisit = true;
            this.buildingCategory = BuildingCategory.Civic;
            this.buildingType = BuildingType.TownWell;
            baseBackground = "Textures/scene/Well";
            requiresSomeoneToAnswerDoor = false;
            this.minimumTownSize = TownSize.Village;
            this.minimumEconomy = EconomyState.Destitute;
            this.ignoreMinimumRequirements = true;
            this.onlyOnePerTown = true;
            this.consumesBuildingSlot = false;
            this.openTime = 0;
            this.closeTime = 24;
            this.buildingAudioData.audioID = "AMB_Town_Well_Med";
        }

        public override void OnBuilt()
        {
            base.OnBuilt();
        }

        public override void RegenerateInventory()
        {
            base.RegenerateInventory();
        }

        /// <summary>
        /// The coin option is enabled only when the player holds gold. Leave is added and also
        /// registered as the leave callback, so leaving the menu by other means runs the same
        /// handler.
        /// </summary>
        protected override void RefreshStartMenu(object payload = null)
        {
            bool hasCoin = Game.Instance.player.inventory.Gold > 0;

            Menu.MenuAdd("Throw a Coin In", "Throw a Coin into the Well. Does it do something?", ThrowCoinIn, hasCoin);

            Menu.MenuAdd(Tag.Highlight("Leave"), "", "CANCEL", MenuOptionLeaveBuilding, true);
            Menu.RegisterMenuLeaveCallback(MenuOptionLeaveBuilding);
        }

        /// <summary>
        /// Always returns false, so nothing the base class uses to close buildings takes effect
        /// here.
        /// </summary>
        public override bool IsClosed()
        {
            return false;
        }

        /// <summary>
        /// Gold is checked again at click time. With none, nothing is paid, but the menu is still
        /// redrawn.
        /// </summary>
        public void ThrowCoinIn(object payload)
        {
            Player.Log("Player tosses a coin in the well");

            if (Game.Instance.player.inventory.Gold > 0)
            {
                Game.Instance.player.inventory.PayGold(1, inventory);
            }

            ShowStartMenu();
        }

        private void CureDisease(object payload)
        {
            DLogger.Error(29, "CureDisease(object payload) is only a stub, and needs to be implemented properly", ProcessTag.ARCHMAGE_ENGINE);

            Game.Instance.player.soul.Affect(Ethic.Agape, SoulEffect.LargeIncrease);
        }

        private bool CanCureDisease()
        {
            DLogger.Error(30, "CanCureDisease() is only a stub, and needs to be implemented properly", ProcessTag.ARCHMAGE_ENGINE);
            return true;
        }

        private void SpreadDisease(object payload)
        {
            DLogger.Error(31, "SpreadDisease(object payload) is only a stub, and needs to be implemented properly", ProcessTag.ARCHMAGE_ENGINE);

            Game.Instance.player.soul.Affect(Ethic.Pride, SoulEffect.LargeIncrease);
        }

        private bool CanSpreadDisease()
        {
            DLogger.Error(32, "SpreadDisease() is only a stub, and needs to be implemented properly", ProcessTag.ARCHMAGE_ENGINE);
            return true;
        }

        /// <summary>
        /// Marks the well damaged and sets nextOpenDate from the current time, then calls AddDays
        /// with a random 15–45 day count.
        /// </summary>
        public override void Damage()
        {
            damaged = true;

            nextOpenDate = Game.Instance.Now;

            int open = utility.RandomRange(15, 45); //random number between 15,45 days
            nextOpenDate.AddDays(open);
        }

        public override void Destroy()
        {
            Damage();
        }

        /// <summary>
        /// Returns the id already saved in this pass if there is one; otherwise it saves a row
        /// holding only the base location data.
        /// </summary>
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            TownWell.BuildingDataRow row = new BuildingDataRow();
            GameSaveSystem.SaveRow(row, this);

            row.SetBaseLocationRow(this);

            return row.id;
        }

        public class BuildingDataRow : Building.AbstractBuildingDataRow
        {
            public BuildingDataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(TownWell.BuildingDataRow).ToString();
            }

            /// <summary>
            /// Rebuilds the well through its constructor and restores only the base location, since
            /// no well-specific fields are saved.
            /// </summary>
            public override ISaveable Extract()
            {
                TownWell building = new TownWell();
                SetBaseLocation(building);

                return building;
            }
        }
    }
}
