/*
 * Defines the town graveyard, an outdoor civic building that uses no building slot, does no
 * business and bypasses minimum town requirements. Its menu lists up to fifteen of the most recent
 * burials from town.graveyard; each entry only returns to the start menu. Destroy is routed to
 * Damage, which closes the graveyard and sets a reopening date instead of removing it.
 * BuildingDataRow saves and restores base state only.
 */
using System;
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class Graveyard : Building
    {
        public Graveyard()
        {
            buildingCategory = BuildingCategory.Civic;
            buildingType = BuildingType.Graveyard;
            onlyOnePerTown = true;
            menuPrompt = "Graveyard";
            name = "Graveyard";
            helpText = "A place to visit the recent dead and long passed.";
            flavorText = "Open day or night! Though, many choose not to come at night.";
            isOutside = true;
            canVisit = true;
            baseBackground = "Textures/scene/Graveyard";
            consumesBuildingSlot = false;
            doBusiness = false;
            minimumTownSize = TownSize.Village;
            minimumEconomy = EconomyState.Destitute;
            ignoreMinimumRequirements = true; // Graveyard is a critical building, should be available to all.
            buildingAudioData.audioID = "AMB_Town_Graveyard_Med";
            OwnerJobType = JobType.Sexton;
        }

        public override void OnBuilt()
        {
            base.OnBuilt();
            AddJob(new JobSexton());
        }

        protected override void RefreshTradeMenuInternal(object payload = null)
        {
            // Shows at most 15 graves. The cap shrinks to the list size, so 4 bodies show 4
            // entries and an empty graveyard shows only the header.
            int maximumDead = 15;

            // The list is copied before reversing, which leaves the order of town.graveyard itself
            // untouched.
            List<OldBody> graves = new List<OldBody>(town.graveyard);
            graves.Reverse(); // most recent first

            if (maximumDead > graves.Count)
                maximumDead = graves.Count;

            NPCMenuHeaderData menuHeaderData = new();
            
            menuHeaderData.headerText = "Graves";
            menuHeaderData.filter = NPCMenuFilter.Action;
            
            HUDController.Instance.AddTradeHeaderToMenu(menuHeaderData);

            for (int i = 0; i < maximumDead; i++)
            {
                GenerateDeadItem(graves[i]);
            }
        }

        private void GenerateDeadItem(OldBody body)
        {
            // Each grave becomes an Action entry whose description has its newlines flattened to
            // spaces, keeping it on one line. Choosing the entry simply returns to the start menu.
            NPCMenuOptionData menuData = new()
            {
                icon = "Action",
                name = body.name,
                description = body.GetDescription().Replace('\n',' '),
                filter = NPCMenuFilter.Action,
                action = (serviceTemplate) =>
                {
                    ShowStartMenu();
                }
            };

            HUDController.Instance.AddTradeItemToMenu(menuData);
        }

        public override void Damage()
        {
            // Marks the graveyard damaged and starts nextOpenDate from the current date. It then
            // adds a delay drawn by utility.RandomRange from the 15 to 45 day range.
            damaged = true;
            nextOpenDate = Game.Instance.Now;
            int daysUntillReOpen = utility.RandomRange(15, 45);
            nextOpenDate.AddDays(daysUntillReOpen);

        }

        public override void Destroy()
        {
            // Destroying only damages the graveyard, so it closes for a while instead of being
            // torn down.
            this.Damage();
        }
        /// <summary>
        /// Returns the existing row id when this graveyard was already saved in this pass.
        /// Otherwise it registers a new row and fills it.
        /// </summary>
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            BuildingDataRow dataRow = new BuildingDataRow();
            GameSaveSystem.SaveRow(dataRow, this);
            dataRow.SetBaseLocationRow(this);
            return dataRow.id;
        }

        public class BuildingDataRow : AbstractBuildingDataRow
        {
            public BuildingDataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(BuildingDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // Rebuilds from constructor defaults, then restores saved base state.
                Graveyard newObject = new Graveyard();
                SetBaseLocation(newObject);
                return newObject;
            }
        }
    }
}
