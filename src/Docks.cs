/*
 * A town service building where the player books ship passage or deals with a ship captain, and
 * which produces fish through a fisherman job. The trade menu switches between two builders,
 * depending on whether the current NPC is this dock's captain. Placement also needs an adjacent
 * water hex joined to a body of water of at least 9 hexes, measured by a depth-limited search. The
 * captain reference is saved as an id in the row and resolved again in FillReference.
 */
using System.Collections.Generic;
using System.Linq;
using Defiance.SaveSystem;

namespace Archmage
{
    /*
     * http://localhost:5000/docs/building.html#Docks,_Harbormaster,_Fisherman,_Ship_Captain 
     */
    public class Docks : Building
    {
        public Character captain;
        /// <summary>
        /// Both builders are created once per Docks, and the constructor wires them back to
        /// ShowStartMenu; only the passage builder gets a reference to these docks.
        /// </summary>
        readonly WindowTradeBuilderBookPassage tradeBuilderBookPassage = new WindowTradeBuilderBookPassage();
        readonly WindowTradeBuilderShipCaptain tradeBuilderShipCaptain = new WindowTradeBuilderShipCaptain();

        public Docks()
        {
            name = "Docks";
            onlyOnePerTown = true;
            canVisit = true;
            menuPrompt = "Docks";

            //Scene Details
            baseBackground = "Textures/Scene/Docks";
            buildingCategory = BuildingCategory.Service;
            buildingType = BuildingType.Docks;

            //Access Details
            openTime = 0;
            closeTime = 24;

            //Display Details
            helpText = "A place to book passage on a ship";
            flavorText = "";

            minimumTownSize = TownSize.Village;
            minimumEconomy = EconomyState.Poor;
            tradeBuilderBookPassage.showStartMenu = ShowStartMenu;
            tradeBuilderBookPassage.docks = this;
            tradeBuilderShipCaptain.showStartMenu = ShowStartMenu;
            buildingAudioData.audioID = "AMB_Town_Docks_Med";
            // This flag is set to true, and RequirementsMet still adds its own water check.
            ignoreMinimumRequirements = true;
            needs.Add(ItemTag.Furniture);
            needs.Add(ItemTag.Textile);
            needs.Add(ItemTag.Wine);
            needs.Add(ItemTag.Ale);
            needs.Add(ItemTag.Livestock);
            needs.Add(ItemTag.Grain);
            produces.Add(ItemTag.Fish);
            OwnerJobType = JobType.Harbormaster;
        }
        
        public override List<Item> ProduceItems(System.Random random)
        {
            // Specific output for fisher
            var fisherJob = jobs.FirstOrDefault(job => job is JobFisherman);
            if (fisherJob == null)
            {
                return base.ProduceItems(random);
            }
            else
            {
                return ProduceFromJob(fisherJob);
            }
        }

        public override void OnBuilt()
        {
            base.OnBuilt();
            AddJob(new JobHarbormaster());
            AddJob(new JobFisherman());
            AddJob(new JobShipCaptain());
        }

        protected override void RefreshTradeMenuInternal(object payload = null)
        {
            // The captain builder is used only when a captain is set and is the NPC currently
            // spoken to; in every other case the passage builder is used.
            if (captain != null && Game.Instance.CurrentNPC == captain)
            {
                tradeBuilderShipCaptain.captain = captain;
                tradeBuilder = tradeBuilderShipCaptain;
            }
            else
                tradeBuilder = tradeBuilderBookPassage;

            tradeBuilder.BuildStartMenu();
        }


        /// <summary>
        /// A depth-limited search that counts water hexes not yet in visited. Each hex is added to
        /// visited before recursing, so it is counted once across the whole search, and calls
        /// deeper than maxDepth add 0. For a three-hex line A-B-C started at A, B adds 1 and C adds
        /// 1, for a size of 2.
        /// </summary>
        private int CalculateWaterHexConnectedComponentSize(Location hex, List<Location> visited, int i, int maxDepth)
        {
            if (i > maxDepth) return 0;
            int size = 0;
            foreach (var adjacent in hex.GetAdjacentWaterHexes().Where(x => !visited.Contains(x)))
            {
                visited.Add(adjacent);
                size += 1 + CalculateWaterHexConnectedComponentSize(adjacent, visited, i + 1, maxDepth);
            }

            return size;
        }

        public override bool RequirementsMet(Location proposedLocation)
        {
            if (base.RequirementsMet(proposedLocation) == false)
            {
                return false;
            }

            // Each adjacent water hex gets its own visited list seeded with itself, and size + 1
            // counts that hex too. The three-hex lake gives 3, which is below 9, so the docks are
            // refused there.
            return proposedLocation.GetAdjacentWaterHexes().Any(hex =>
            {
                var visited = new List<Location>() { hex };
                var size = CalculateWaterHexConnectedComponentSize(hex, visited, 0, 9);
                //disallow docks in isolated small bodies of water
                return (size + 1 >= 9);
            });
        }

        public override bool IsAvailable()
        {
            return base.IsAvailable();
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            var buildingDataRow = new BuildingDataRow();
            GameSaveSystem.SaveRow(buildingDataRow, this);
            buildingDataRow.SetBaseLocationRow(this);
            return buildingDataRow.id;
        }

        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);
            var dockData = row as BuildingDataRow;
            // The captain is looked up by its saved id; the as cast leaves it null if the result
            // is not a Character.
            captain = GameSaveSystem.GetById(dockData.captainID) as Character;
        }

        public class BuildingDataRow : AbstractBuildingDataRow
        {
            public ulong captainID;

            public BuildingDataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(BuildingDataRow).ToString();
            }

            public override Defiance.SaveSystem.ISaveable Extract()
            {
                var building = new Docks();
                // The rebuilt docks start with no captain; FillReference sets the captain later
                // from captainID.
                SetBaseLocation(building);
                return building;
            }

            public override void SetBaseLocationRow(Location location)
            {
                base.SetBaseLocationRow(location);
                var docks = location as Docks;
                // The id is the captain's own row id from its CreateDataRow, or 0 when there is no
                // captain.
                captainID = docks.captain?.CreateDataRow() ?? 0;
            }
        }
    }
}
