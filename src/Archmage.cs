using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using UnityEngine;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    /// <summary>
    /// The ledger class acts as a record of the game's economy.  It allows you to track flow of capital, what is purchased, etc.  This is important
    /// for allowing the player to monitor how the economy flows.  The ledger works by acting as a historical record of each individual economic event,
    /// where simply entries with timestamps and various classifications record the net flow of money into exit from any aspect of the economy.  This
    /// allows you to quickly query the ledger at the end of the year to get the key figures like income, mana spent, etc.  Because this is storing every
    /// single transaction in the entire game, it needs to be BRIEF and EFFICIENT.
    /// </summary>
    public class Ledger : ISaveable
    {
        List<LedgerEntry> entries = new List<LedgerEntry>();

        public void AddExpense(LedgerCategory cat, LedgerSubCategory subcat, int amount)
        {
            LedgerEntry entry = new LedgerEntry();
            entry.date = Game.Instance.Now;
            entry.category = cat;
            entry.subcategory = subcat;
            entry.expense = amount;
            entries.Add(entry);
        }

        public void  AddIncome(LedgerCategory cat, LedgerSubCategory subcat, int amount)
        {
            LedgerEntry entry = new LedgerEntry();
            entry.date = Game.Instance.Now;
            entry.category = cat;
            entry.subcategory = subcat;
            entry.income = amount;
            entries.Add(entry);
        }

        //compiles a set of ledger entries that are of the same type as passed and subcategory in the given year into a single tuple with the total income, and total expense.
        public Tuple<int, int> Fetch(int year, LedgerCategory cat, LedgerSubCategory subcat)
        {
            // Entries record only one side each. An expense leaves income at 0 and an income
            // leaves expense at 0, so both sums can be taken over the same filtered set.
            int income = (from x in entries where x.date.Year == year && x.category == cat && x.subcategory == subcat select x.income).Sum();
            int expense = (from x in entries where x.date.Year == year && x.category == cat && x.subcategory == subcat select x.expense).Sum();
            return new Tuple<int, int>(income, expense);
        }
        //compiles a list of ledger entries that are of the same type as passed and returns the list of net income and expenses per subcategory
        public List<LedgerEntry> Fetch(int year, LedgerCategory cat)
        {
            List<LedgerEntry> retVal = new List<LedgerEntry>();
            //for each subcategory, run the standard tuple method and add accordingly
            foreach (LedgerSubCategory subcat in Enum.GetValues(typeof(LedgerSubCategory)))
            {
                Tuple<int, int> incomeExpense = Fetch(year, cat, subcat);
                // The returned rows are totals and not real entries. Their date and category keep
                // default values.
                LedgerEntry subcatTotal = new LedgerEntry();
                subcatTotal.subcategory = subcat;
                subcatTotal.income = incomeExpense.Item1;
                subcatTotal.expense = incomeExpense.Item2;
                retVal.Add(subcatTotal);
            }
            return retVal;
        }


        public int TotalLedgerValue(int year)
        {
            int income = (from x in entries where x.date.Year == year select x.income).Sum();
            int expense = (from x in entries where x.date.Year == year select x.expense).Sum();
            // This is the net for the year across all categories. For example, 300 income and 120
            // expense gives 180, and the result can be negative.
            return income - expense;
        }

        #region Save and Load
        /// <summary>
        /// Extends the BaseDataRow for tracking references to ledgerEntries.
        /// </summary>
        public class DataRow : BaseDataRow
        {
            /// <summary>
            /// List of entries to track
            /// </summary>
            public List<ulong> entries = new List<ulong>();

            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // Extract returns an empty ledger; the entries are added afterwards in
                // FillReference from the saved ids.
                return new Ledger();
            }
        }

        //saves each ledgerEntry into the ledger row, as long as there isnt already an existing row for this ledger.
        public virtual ulong CreateDataRow()
        {
            // An object already saved returns its existing row id, so shared or cyclic references
            // are written only once.
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];
            var row = new DataRow();
            // The row is registered before its children are saved, so any cycle back to this
            // object finds it in visitedObjects.
            GameSaveSystem.SaveRow(row, this);

            foreach (var entry in entries)
            {
                row.entries.Add(entry.CreateDataRow());
            }

            return row.id;
        }
        //fills the ledger entries from the row
        public virtual void FillReference(BaseDataRow row)
        {
            foreach (ulong i in (row as DataRow).entries)
            {
                // Ids that do not resolve to a LedgerEntry are added as null.
                entries.Add(GameSaveSystem.GetById(i) as LedgerEntry);
            }
        }
        #endregion

    }


    /// <summary>
    /// A flow of fluid (water or lava) across the hex map that runs downhill from location to location and pools into lakes.
    /// </summary>
    public class FluidFlow : ISaveable
    {
        //the flow index represents which directions are contributing to this flow.  The order is Top, TopRight, BottomRight, Bottom, BottomLeft, TopLeft
        public string flowIndex = "000000";
        [ForSerializationOnly]
        private FluidFlow() { }

        public List<Location> parentFlows = new List<Location>();
        public string flowID;
        public Location currentLocation, childFlowLocation;
        private System.Random random = new System.Random();

        [Design]
        private int maximumFluidLevel = 5;
        [Design]
        private int totalFluidAvailableAsSource = 20;
        public bool isFlowSource;
        public FlowType type;
        public int fluidLevel;
        private bool isPassingFluid;

        //this represents a flow of fluid that will use the linked list structure to find the lowest elevations and flow fluid into them.  A flow will create new children if it exceeds the arbitrary maximum height and will continue until it flows downhill.  If a fluid flows into an already full tile, it will search its children for an appropriate child to consume the excess amount.  
        public FluidFlow(System.Random random, Location currentLocation, FlowType type, bool isSource = false, string flowID = "")
        {
            this.random = random;
            this.currentLocation = currentLocation;
            isFlowSource = isSource;
            this.type = type;
            // A source gets a new game-wide flowID and starts full. A child is given its parent's
            // flowID and starts empty.
            if (isSource)
            {
                this.flowID = Game.Instance.GetNextId().ToString();
                fluidLevel = maximumFluidLevel;
            }
            else
            {
                this.flowID = flowID;
                fluidLevel = 0;
            }

        }



        //updates the flow index value by the direction passed in the boolean, where it update the hexmap
        // containing the flow.
        public void AdjustFlowIndex(HexDirection direction, bool addFlowIndex)
        {
            int index = currentLocation.GetDirectionIndex(direction);
            // A direction that does not map to an index leaves the six-character index unchanged.
            if (index == -1) return;
            var newFlowIndex = new System.Text.StringBuilder(flowIndex);
            if (addFlowIndex) newFlowIndex[index] = '1';
            else newFlowIndex[index] = '0';
            flowIndex = newFlowIndex.ToString();
        }

        //counts up or down the fluid level and checks to flow.
        public void AdjustFluidLevelAndPropagateFlow()
        {
            // A non-source with no parents left drains by one each week; anything fed from
            // upstream, or any source, rises by one and may overflow.
            if (parentFlows.Count <= 0 && !isFlowSource) fluidLevel--;
            else fluidLevel++;
            // The level is clamped at zero so a dried-up flow never goes negative.
            if (fluidLevel <= 0) fluidLevel = 0;
            CheckRiverForUpdates();
        }

        //this works on the 3d height, becuase lower height is elevation, any 3d height different implicates another Z-layer.
        //so checks the height of the neighbors on the z layer and finds the lowest neighbors.  If 2 or more are as low, 
        //it will pick randomly to continue the stream, otherwise the stream will stay in its location and create a body of water.
        //also basically it has to pick a child, and continue because this flow follows the water which moves downhill.
        public void CheckRiverForUpdates()
        {
            // A location already turned into a body of water is never touched by a flow again;
            // only the lake itself changes it.
            if (currentLocation.baseEnvironment == BaseEnvironments.BodyOfWater) return; //if this is a lake, it can only be modified by the lake.  Rivers can be fed into lakes, but once they are no longer necessary, the lake will wither.
            List<Location> neighborLowests = GetLowestNeighbors(); //gets the lowest of the neighbors.
            // No neighbour at or below this height (or an open lake next door) means the fluid
            // cannot move on, so this tile becomes a lake and the flow stops here.
            if (neighborLowests.Count <= 0) //if there are no neighbors that are lower, this is a body of water, and will force transition to created lakes
            {
                if (currentLocation.baseEnvironment != BaseEnvironments.BodyOfWater)
                {
                    currentLocation.features = new List<EnvironmentFeatures> { EnvironmentFeatures.Default, EnvironmentFeatures.Lake };
                    currentLocation.baseEnvironment = BaseEnvironments.BodyOfWater;
                }
                return;
            }
            if (childFlowLocation == null) //if there is no child, do the task of deciding the next child in the tree
                childFlowLocation = utility.Choose(random, neighborLowests);
            else if (!neighborLowests.Contains(childFlowLocation)) //here there is a child, but it is not an appropriate child to flow into, so clean up some things, and select a new child
            {
                if (childFlowLocation.flow != null) childFlowLocation.flow.parentFlows.Remove(currentLocation);
                childFlowLocation = utility.Choose(random, neighborLowests);
            }
            // The child inherits this flow's flowID, which is what GetLowestNeighbors uses to skip
            // tiles already in the same flow and so avoid flowing back upstream.
            if (childFlowLocation.flow == null)
                childFlowLocation.flow = new FluidFlow(random, childFlowLocation, type, false, flowID);
            // AddIfDistinct keeps a parent from being counted twice when this runs every week.
            childFlowLocation.flow.parentFlows.AddIfDistinct(currentLocation);
            UpdateFlowIndex();
            ///This is for the node deciding the flow of fluid for its child node.
            //this is the max flow behavior for lava streams
            if (isFlowSource && type == FlowType.Lava && totalFluidAvailableAsSource <= 0)
            {
                fluidLevel = maximumFluidLevel;
                return;
            }
            // Only the excess above maximumFluidLevel moves on, one unit per call. With a maximum
            // of 5, a level of 6 is cut back to 5 and the child gains 1, then the child checks
            // itself, which can cascade down the whole chain.
            // A chain of merged flows can lead back to this flow; while the excess is still on its
            // way down from here, what comes back stays here until the next update.
            if (fluidLevel > maximumFluidLevel && !isPassingFluid) //if this node has passed the level, where the child needs handling
            {
                // A lava source starts with 20 units, so it can overflow 20 times before it is
                // capped.
                if (isFlowSource && type == FlowType.Lava) totalFluidAvailableAsSource--; //if this is a source, limit how much lava comes from this, then adjust level accordingly
                fluidLevel = maximumFluidLevel;
                childFlowLocation.flow.fluidLevel++;
                isPassingFluid = true;
                childFlowLocation.flow.CheckRiverForUpdates(); //then permit the child to update.
                isPassingFluid = false;
            }
        }

        //gets the list of locations that are of the lowest elevation compared to the current location.  If there 
        //is more than one, it'll randomly select, if there are no lower locations, we'll force a transition of lake instead.
        List<Location> GetLowestNeighbors()
        {
            //sets a return value for the function
            List<Location> retVal = new List<Location>();
            //this fetchs the locations that are neighbors to this one given its index.
            List<Vector2Int> neighbors = HexMapUtility.GetNeighborsPositions(currentLocation.Position);
            //for each of these neighbors, perform some checks
            foreach (Vector2Int loc in neighbors)
            {
                Location l;
                Game.Instance.world.locationDictionary.TryGetValue(loc, out l);
                if (l != null)// in bounds and not null, can look for the items we need
                {
                    // Tiles holding another flow, or no flow, are candidates. Tiles in this same
                    // flow are skipped unless they are the current child, so the current child can
                    // stay chosen.
                    if (l.flow == null || l.flow.flowID != flowID || l == childFlowLocation) //the neighbor does not already have a flow, is not a part of this flow, or is the child of this flow.
                    {
                        // An adjacent body of water wins outright, whatever its height, and the
                        // search stops there.
                        if (l.baseEnvironment == BaseEnvironments.BodyOfWater) //we found a body of water
                        {
                            retVal = new List<Location> { l };
                            break;
                        }
                        // Equal height counts as downhill, so fluid can spread across flat ground
                        // and join a flow from above.
                        if (l.GetLocationHeight() <= currentLocation.GetLocationHeight()) //make sure the height is less than or equal to our own - we can potentially merge into someone from the top.
                        {
                            //find the lowest of the neighbors and use that for the location
                            if (retVal.Count <= 0) retVal.Add(l);
                            else
                            {
                                // retVal always holds only the lowest tiles found so far, all of
                                // the same height. An equal tile is added to it, a lower tile
                                // replaces it, and a higher tile is ignored.
                                if (retVal[0].GetLocationHeight() >= l.GetLocationHeight()) //if the top is at least or more than this one, we decide if this is more or less
                                {
                                    if (retVal[0].GetLocationHeight() == l.GetLocationHeight()) //this is the same, so we add it to the list collection
                                    {
                                        retVal.Add(l);
                                    }
                                    else //create a new list
                                    {
                                        retVal = new List<Location> { l };
                                    }
                                }
                            }
                        }
                    }

                }
            }
            return retVal;




        }

        //Simple reset, then build from upstream and downstream.  
        void UpdateFlowIndex()
        {
            // The index is rebuilt from scratch so that parents that were removed or a child that
            // was replaced leave no stale bits behind. Each parent direction and the child
            // direction become '1'.
            flowIndex = "000000"; //sets all as non-flow, then we update from the top,left,right upstream
            HexDirection direction;
            foreach (Location parent in parentFlows)
            {
                direction = HexMapUtility.GetDirectionOfNeighbor(currentLocation.Position, parent.Position);
                AdjustFlowIndex(direction, true);
            }
            direction = HexMapUtility.GetDirectionOfNeighbor(currentLocation.Position, childFlowLocation.Position);
            AdjustFlowIndex(direction, true);
            // The location is marked dirty so its look is refreshed with the new flow index.
            Game.Instance.dirtiedLocations.Add(currentLocation);
        }

        public void OnPassTime(WorldDateDifference time)
        {
            // One propagation step runs per whole week passed; less than a week does nothing.
            for (int i = 0; i < time.InWeeks; i++)
            {
                AdjustFluidLevelAndPropagateFlow();
            }

        }

        #region Save and Load
        /// <summary>
        /// Extends the BaseDataRow for tracking the state and references of this flow.
        /// </summary>
        public class DataRow : BaseDataRow
        {
            //fields
            public ulong currentLocation, childFlowLocation;
            public List<ulong> parentFlowsID = new List<ulong>();
            public string flowID;
            public string flowIndex;

            public bool isFlowSource;
            public int fluidLevel;
            public int type;

            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // Locations and parents are only ids at this stage; they are linked up later in
                // FillReference. The random source and the design values go back to the defaults
                // of the serialization constructor.
                return new FluidFlow
                {
                    flowID = flowID,
                    flowIndex = flowIndex,
                    isFlowSource = isFlowSource,
                    fluidLevel = fluidLevel,
                    type = (FlowType)type
                };

            }
        }

        //saves this flow and its locations into the flow row, as long as there isnt already an existing row for this flow.
        public virtual ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];
            var row = new DataRow();
            GameSaveSystem.SaveRow(row, this);

            row.parentFlowsID.ToID(parentFlows);

            // A missing location is saved as id 0.
            row.currentLocation = currentLocation?.CreateDataRow() ?? 0;
            row.childFlowLocation = childFlowLocation?.CreateDataRow() ?? 0;
            row.flowID = flowID;
            row.flowIndex = flowIndex;
            row.isFlowSource = isFlowSource;
            row.fluidLevel = fluidLevel;
            row.type = (int)type;


            return row.id;
        }
        //fills the parent flows and locations of this flow from the row
        public virtual void FillReference(BaseDataRow row)
        {
            var tempRow = row as DataRow;
            parentFlows.ToReferencedObject(tempRow.parentFlowsID);

            currentLocation = GameSaveSystem.GetById(tempRow.currentLocation) as Location;
            childFlowLocation = GameSaveSystem.GetById(tempRow.childFlowLocation) as Location;
        }
        #endregion

    }


    /// <summary>
    /// This is the container to store sprites for location colorations.
    /// </summary>
    public class LocationSpriteData : ISaveable
    {
        public string image;
        public string type;
        public LocationSpriteData() { }

        public LocationSpriteData(string _type, string _image)
        {
            type = _type;
            image = _image;
        }

        /// <summary>
        /// A sprite counts as determined once it has an image, and as assigned once it has a
        /// non-negative id; -1 means not yet assigned.
        /// </summary>
        public bool AlreadyDetermined => image != null;

        public int assignedSpriteid = -1;

        public bool AlreadyAssigned => assignedSpriteid >= 0;

        #region Save and Load
        /// <summary>
        /// Extends the BaseDataRow for tracking references to objects in this class.
        /// </summary>
        public class DataRow : BaseDataRow
        {

            public string image;
            public string type;
            public int assignedSpriteid;

            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                return new LocationSpriteData
                {
                    image = image,
                    type = type,
                    assignedSpriteid = assignedSpriteid
                };

            }
        }

        //saves the sprite data into its row, as long as there isnt already an existing row for this object.
        public virtual ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];
            var row = new DataRow();
            GameSaveSystem.SaveRow(row, this);

            row.image = image;
            row.type = type;
            row.assignedSpriteid = assignedSpriteid;


            return row.id;
        }
        #endregion
    }




}
