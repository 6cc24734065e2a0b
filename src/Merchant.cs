/*
 * Runs a town's trading post. A per-category stock target is compared with the workplace inventory
 * to find shortages. When the job is asked to produce, it instead sends idle traders to other
 * towns that export the short goods, ranking towns by weighted need and available supply. Buy
 * moves goods from the shop inventory into a buyer's inventory. SourceLocalBusiness pulls new
 * goods from the matching producer building in the merchant's own town. The stock targets are
 * saved with the base job data and restored through the nested DataRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class Merchant : Job
    {
        /// <summary>
        /// Target quantity per category; Food gets twelve times the default. The keys also decide
        /// which categories Needs and SourceLocalBusinesses visit.
        /// </summary>
        public Dictionary<ItemTag, int> stockpile;
        /// <summary>
        /// Null when the job has no workplace.
        /// </summary>
        public Inventory inventory => workplace?.inventory;

        public Merchant() : base("Merchant")
        {
            stockpile = new Dictionary<ItemTag, int>() {
                { ItemTag.Ale, Constants.StockpileDefaultMax},
                { ItemTag.Armor, Constants.StockpileDefaultMax},
                { ItemTag.Clothing, Constants.StockpileDefaultMax},
                { ItemTag.Food, Constants.StockpileDefaultMax * 12},
                { ItemTag.Furniture, Constants.StockpileDefaultMax},
                { ItemTag.Grain, Constants.StockpileDefaultMax},
                { ItemTag.Herb, Constants.StockpileDefaultMax},
                { ItemTag.Jewelry, Constants.StockpileDefaultMax},
                { ItemTag.Livestock, Constants.StockpileDefaultMax},
                { ItemTag.Metal, Constants.StockpileDefaultMax},
                { ItemTag.Paper, Constants.StockpileDefaultMax},
                { ItemTag.Potion, Constants.StockpileDefaultMax},
                { ItemTag.Spirit, Constants.StockpileDefaultMax},
                { ItemTag.Stone, Constants.StockpileDefaultMax},
                { ItemTag.Textile, Constants.StockpileDefaultMax},
                { ItemTag.Tool, Constants.StockpileDefaultMax},
                { ItemTag.Weapon, Constants.StockpileDefaultMax},
                { ItemTag.Wine, Constants.StockpileDefaultMax},
                { ItemTag.Wood, Constants.StockpileDefaultMax},
                { ItemTag.Fish, Constants.StockpileDefaultMax},
                { ItemTag.Flower, Constants.StockpileDefaultMax}
            };
        }

        public override void OnQuit()
        {
            // Refills the position when the current worker quits.
            FillPosition();
        }

        /// <summary>
        /// Tag and quantity are ignored: producing means dispatching traders, and it always returns
        /// an empty list.
        /// </summary>
        public override List<Item> Produce(ItemTag tag, int quantity = 1)
        {
            DispatchTraders();
            return new List<Item>();
        }

        public bool IsSomethingAvailable(ItemTag category, int qty = 1)
        {
            // True only when the workplace carries the shop-inventory fact and holds at least qty
            // of the category. The fact check runs first, so inventory is only queried when it
            // passes.
            return workplace.Has<Inventory>(Facts.shopInventory) && !(inventory.GetQuantity(category) < qty);
        }

        /// <summary>
        /// Sure this may look like duplicated code, overall there's a correct way to possibly do this,
        /// but that also probably only reduced about 10 lines of code and introduced excessive complexity
        /// </summary>
        public List<Item> SourceLocalBusiness(Random random, ItemTag category)
        {
            var town = workplace.town;
            Building building = null;
            // Food, Fish and Flower have no case, so building stays null for them.
            switch (category)
            {
                case ItemTag.Ale:
                    building = town.GetBuildingByType<Brewer>();
                    break;
                case ItemTag.Armor:
                    building = town.GetBuildingByType<Armorer>();
                    break;
                case ItemTag.Clothing:
                    building = town.GetBuildingByType<Tailor>();
                    break;
                case ItemTag.Furniture:
                    building = town.GetBuildingByType<Carpenter>();
                    break;
                case ItemTag.Grain:
                    building = town.GetBuildingByType<GrainField>();
                    break;
                case ItemTag.Herb:
                    building = town.GetBuildingByType<Herbalist>();
                    break;
                case ItemTag.Jewelry:
                    building = town.GetBuildingByType<Jeweler>();
                    break;
                case ItemTag.Livestock:
                    building = town.GetBuildingByType<Pasture>();
                    break;
                case ItemTag.Metal:
                    building = town.GetBuildingByType<Mine>();
                    break;
                case ItemTag.Paper:
                    building = town.GetBuildingByType<Papermaker>();
                    break;
                case ItemTag.Potion:
                    building = town.GetBuildingByType<Alchemist>();
                    break;
                case ItemTag.Spirit:
                    building = town.GetBuildingByType<Distiller>();
                    break;
                case ItemTag.Stone:
                    building = town.GetBuildingByType<Quarry>();
                    break;
                case ItemTag.Textile:
                    building = town.GetBuildingByType<Weaver>();
                    break;
                case ItemTag.Tool:
                    building = town.GetBuildingByType<Blacksmith>();
                    break;
                case ItemTag.Weapon:
                    building = town.GetBuildingByType<Weaponsmith>();
                    break;
                case ItemTag.Wine:
                    building = town.GetBuildingByType<Winery>();
                    break;
                case ItemTag.Wood:
                    building = town.GetBuildingByType<LoggingCamp>();
                    break;
            }

            // If the town lacks the producer, or the category has no producer, the result is empty
            // rather than null.
            if (building == null)
            {
                return new List<Item>();
            }

            return building.ProduceItems(random);
        }

        public List<Item> SourceLocalBusinesses(Random random)
        {
            var result = new List<Item>();
            // Calls SourceLocalBusiness once per stocked category and merges the results.
            foreach (var category in stockpile.Keys)
            {
                result.AddRange(SourceLocalBusiness(random, category));
            }

            return result;
        }
        
        /// <summary>
        /// Buys as many quantity of category possible from own inventory and move into destination inventory.  
        /// returns number of units moved.
        /// </summary>
        /// <returns>quantity of items moved into destinationInventory</returns>
        public int Buy(ItemTag category, Inventory destinationInventory, int quantity = 1)
        {
            List<string> purchaseList = new List<string>();
            Dictionary<string, int> items = inventory.GetItemsCountsById(category);
            int totalQuantityAvailable = items.Sum(x => x.Value);
            int qty = 0;
            // With nothing in stock, it returns 0 before picking anything.
            if (totalQuantityAvailable == 0)
            {
                return 0;
            }

            // add up to 'quantity' items or all available, return list of item ids chosen
            // list may have duplicate item ids if there are an insufficient number of different ids available for purchase
            int count = items.Count;
            for (int i = 0; i < count; i++)
            {
                // Picks a random item id. Ids whose stack is too small are removed after use, so
                // they are not picked twice.
                string itemId = items.ChooseOneKey();
                qty = items[itemId];
                if (qty < quantity)
                {
                    // Takes the whole smaller stack, for example 2 units when 3 were asked for.
                    purchaseList.AddMany(itemId, qty);
                    items.Remove(itemId);
                }
                else
                {
                    purchaseList.AddMany(itemId, quantity);
                }

                // For example, a single stack of 5 with quantity 3 adds three entries, the count
                // matches, and the loop stops.
                if (items.Count == 0 || purchaseList.Count == quantity)
                {
                    break;
                }
            }

            int sum = 0;
            // Each list entry moves one unit; a failed move adds 0 to the sum.
            foreach (var t in purchaseList)
            {
                var item = inventory.GetItemWithId(t);
                int qtySold = Buy(item, destinationInventory);
                quantity -= qtySold;
                sum += qtySold;
            }

            return sum;
        }

        /// <summary>
        /// Looks the item up again by id on each pass, moves one unit at a time, and stops at the
        /// first failed Move. The return value is the number of units moved.
        /// </summary>
        public int Buy(Item item, Inventory destinationInventory, int quantity = 1)
        {
            int totalSold = 0;
            for (int i = 0; i < quantity; i++)
            {
                var foundItem = inventory.GetItemWithId(item.id);
                bool sold = inventory.Move(destinationInventory, foundItem);
                if (!sold)
                {
                    break;
                }

                totalSold++;
            }

            return totalSold;
        }

        public List<Tuple<ItemTag, int>> Needs()
        {
            var needs = new List<Tuple<ItemTag, int>>();

            foreach (var category in stockpile.Keys)
            {
                int needed = StockNeeded(category);
                // A category counts as needed only when its shortfall exceeds half its target,
                // using integer division. With a target of 10, stock 4 gives a need of 6, which is
                // included; stock 5 gives 5, which is not.
                if (needed > stockpile[category] / 2)
                {
                    needs.Add(new Tuple<ItemTag, int>(category, needed));
                }
            }

            return needs;
        }

        protected void DispatchTraders()
        {
            // find jobs and dispatch elsewhere

            var availableTraders = GetAvailableTraders();
            // With no trader at home there is nothing to do, so the Needs scan is skipped.
            if (availableTraders.Count == 0)
            {
                return;
            }

            var wantedItems = Needs();
            var townScores = new Dictionary<Town, int>();
            var shoppingCart = new Dictionary<Town, List<ItemTag>>();

            // find towns that trade wanted items and score them
            foreach (var itemTuple in wantedItems)
            {
                foreach (var town in Game.Instance.world.towns)
                {
                    // Skips the merchant's own town and any town that does not export the item.
                    if (town == workplace.town || !town.exports.Contains(itemTuple.Item1))
                    {
                        continue;
                    }

                    // we need it and they trade it
                    int available = town.Merchant.inventory.GetQuantity(itemTuple.Item1) / 2;
                    if (available > 10)
                    {
                        available = 10;
                    }

                    // Scores add up across items, for example a need of 6, import weight 3 and
                    // supply 10 add 180 to that town.
                    townScores.AddAccumulate(town, (int)(itemTuple.Item2 * ScoreNeed(itemTuple.Item1) * available));
                    if (!shoppingCart.ContainsKey(town))
                    {
                        shoppingCart.Add(town, new List<ItemTag>());
                    }

                    // note for future: different towns may trade the same item, so they could spend twice their gold on the same item with this code block
                    shoppingCart[town].Add(itemTuple.Item1);
                }
            }

            var sortedScoredTowns = new List<Town>();
            // Towns are ranked from highest to lowest total score.
            foreach (var townScore in townScores.OrderByDescending(x => x.Value))
            {
                sortedScoredTowns.Add(townScore.Key);
            }

            // dispatch traders to towns by town score
            foreach (var trader in availableTraders)
            {
                if (sortedScoredTowns.Count == 0)
                {
                    return;
                }

                // Each trader takes the best remaining town. Removing it afterwards means no two
                // traders go to the same town, and leftover traders stay home once towns run out.
                trader.destinationTarget = sortedScoredTowns[0];
                trader.shoppingCart = shoppingCart[(Town)trader.destinationTarget];

                // The trip is logged in the trader's memory with the destination and cart
                // contents.
                trader.Character.brain.Remember(MemoryType.Economic, trader.Character,
                    $"I'm going to {trader.destinationTarget} to get {trader.shoppingCart.ListToString()}");
                sortedScoredTowns.RemoveAt(0);
            }
        }

        private List<JobTrader> GetAvailableTraders()
        {
            // Only traders hired at this workplace whose character exists and is around home are
            // counted.
            var availableTraders = workplace
                .GetJobByType<JobTrader>().Where(x => x.Character?.AreYouAroundHome() ?? false);
            if (availableTraders.Any())
            {
                return availableTraders.ToList();
            }

            return new List<JobTrader>();
        }

        // is there anything that this category trades that we want
        private int ScoreNeed(ItemTag category)
        {
            // Goods the home town imports weigh three times as much in town scoring.
            if (workplace.town.imports.Contains(category))
            {
                return 3;
            }

            return 1;
        }

        public int StockNeeded(ItemTag category)
        {
            // Shortfall against the target, clamped at 0 when overstocked.
            int needed = stockpile[category] - inventory.GetQuantity(category);
            if (needed < 0)
            {
                needed = 0;
            }

            return needed;
        }

        public override string GetWorkActivity(bool firstPerson = true)
        {
            var words = new List<string>();

            words.Add("unloading a customer cart");
            words.Add( "loading a customer wagon");
            words.Add("counting gold");
            words.Add("directing the unloading of goods");
            words.Add("directing a cart driver through the various stalls");
            words.Add("looking for a missing shipment");

            string s = "";
            // With firstPerson true, it prepends "is ", giving for example "is counting gold";
            // otherwise it returns the bare phrase.
            if (firstPerson)
            {
                s +="is ";
            }

            return s + words.ChooseOne();
        }

        public override string GetJobPerkTooltip(int value)
        {
            // For example, 5 gives "5% discount on purchases."
            return value + "% discount on purchases.";
        }

        protected override List<WeaponType> GetWeaponTypes()
        {
            return new List<WeaponType>() {WeaponType.Dagger, WeaponType.Bow};
        }
        #region SAVING AND LOADING
        public override ulong CreateDataRow()
        {
            // Reuses the row id of an object already saved in this pass.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                    return GameSaveSystem.visitedObjects[this];
                var row = new DataRow();
                GameSaveSystem.SaveRow(row, this);
                // Shared job fields go through the base helper; the stockpile dictionary instance
                // is stored on the row as is.
                row.SetBaseJobRow(this);
                row.stockpile = stockpile; 
                return row.id;
        }
        public override void FillReference(Defiance.SaveSystem.BaseDataRow row)
        {
            // Nothing beyond the base references needs resolving; stockpile is restored in
            // Extract.
            base.FillReference(row);
        }
        #endregion
        /// <summary>
        /// Hides the inherited DataRow name and adds the stockpile field to the base job row.
        /// </summary>
        [Serializable]
        public new class DataRow : Job.JobDataRow
        {
            public Dictionary<ItemTag, int> stockpile;
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }
            public override ISaveable Extract()
            {
                // The new Merchant starts with default targets, which the saved dictionary then
                // replaces.
                var output = new Merchant();
                SetBaseJob(output);
                output.stockpile = stockpile;
                return output;
            }
        }
    }
}
