/*
 * Sets up a visitable civic building whose only menu option is leaving, plus the save row that
 * stores it and rebuilds it on load. CreateDataRow writes the row and its base location, and
 * BuildingDataRow.Extract later builds a new building and restores that location from the row.
 */
using UnityEngine;
using Defiance.SaveSystem;

namespace Archmage
{
    public class AbandonedWarehouseDQ : Building
    {
        public AbandonedWarehouseDQ()
        {
            name = "Abandoned Warehouse";
            menuPrompt = "Abandoned Warehouse";
            helpText = "A warehouse that is abandoned";
            canVisit = true;
            buildingCategory = BuildingCategory.Civic;
            baseBackground = "Textures/scene/AbandonedWarehouse";
            requiresSomeoneToAnswerDoor = false;
            minimumTownSize = TownSize.Village;
            minimumEconomy = EconomyState.Destitute;
            ignoreMinimumRequirements = true;
            onlyOnePerTown = true;
            consumesBuildingSlot = false;
            // Opening at hour 0 and closing at 24 keeps the building open at every hour of the
            // day.
            openTime = 0;
            closeTime = 24;
        }

        public override void OnBuilt()
        {
            base.OnBuilt();
        }

        protected override void RefreshTradeMenuInternal(object payload = null)
        {
            // The Leave option and the leave callback both run MenuOptionLeaveBuilding, so
            // choosing Leave and backing out of the menu end the same way.
            Menu.MenuAdd($"{Tag.Highlight("Leave")}", "", "CANCEL", MenuOptionLeaveBuilding);
            Menu.RegisterMenuLeaveCallback(MenuOptionLeaveBuilding);
        }
        
        #region database
        public class BuildingDataRow : AbstractBuildingDataRow
        {
            public BuildingDataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(BuildingDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                AbandonedWarehouseDQ building = new AbandonedWarehouseDQ();
                SetBaseLocation(building);
                return building;
            }
        }
        public override ulong CreateDataRow()
        {
            // A building already written during the current save returns its stored id, so it gets
            // one row however many objects refer to it.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            var row = new AbandonedWarehouseDQ.BuildingDataRow();

            GameSaveSystem.SaveRow(row, this);

            row.SetBaseLocationRow(this);

            return row.id;
        }
        #endregion


    }
}
