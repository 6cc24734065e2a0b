/*
 * Runs a large-town glass workshop that sells its stock and takes stained-glass commissions.
 * OnBuilt registers the commission recipe. RefreshTradeMenuInternal builds the menu from that
 * recipe, from finished work waiting in completedCommissions, and from the shop inventory.
 * Choosing the commission opens a slider through CommissionStainedGlass, and its callback
 * ConfirmedCommission takes dye and gold from the player and queues a CommissionJob. Each player
 * visit advances only the front job while a worker is active; OnCommissionCompletion then drops
 * that job and stores its output, and PickupCommission moves the output into the player's
 * inventory.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class GlassMakersWorkshop : Building
    {
        /// <summary>
        /// Commissions in the order they were placed. Visits advance only index 0 and completion
        /// removes only index 0, so jobs finish one at a time, first in, first out.
        /// </summary>
        private List<CommissionJob> commissionJobs = new();
        /// <summary>
        /// Finished stacks waiting for pickup. A stack stays listed until PickupCommission brings
        /// its quantity to zero, so a partly collected stack remains here.
        /// </summary>
        private List<ItemAggregate> completedCommissions = new();
        
        /// <summary>
        /// Base gold for one batch, before PriceAdjuster adjusts it in ConfirmedCommission.
        /// </summary>
        [Design]
        private int GoldCostPerStainedGlassRecipe = 1000;
        /// <summary>
        /// Work time for one commission: twenty in-game days, expressed in hours through
        /// WorldDate.hoursPerDay.
        /// </summary>
        [Design]
        private int HoursOfWorkPerStainGlassCommission = WorldDate.hoursPerDay * 20;
        /// <summary>
        /// Only passed into the recipe built in OnBuilt; nothing else in this class reads it.
        /// </summary>
        [Design]
        private int StainedGlassDC = 5;
        
        /// <summary>
        /// Constructor
        /// </summary>
        public GlassMakersWorkshop()
        {
            name = "Glass Maker's Workshop";
            menuPrompt = "Glass Maker's Workshop";
            helpText = "Buy glass";
            canVisit = true;
            baseBackground = "Textures/scene/GlassMaker";
            buildingCategory = BuildingCategory.Workshop;
            buildingType = BuildingType.GlassMakersWorkshop;
            // Offered only in large towns with at least an average economy, and limited to one per
            // town.
            minimumTownSize = TownSize.LargeTown;
            minimumEconomy = EconomyState.Average;
            onlyOnePerTown = true;
            buildingAudioData.audioID = "AMB_Town_Glassmaker_Med";
            produces.Add(ItemTag.Glass);
            OwnerJobType = JobType.GlassMaker;
        }

        public override void OnBuilt()
        {
            // Base setup runs first. Then one glass maker job is added, and then the commission
            // recipe.
            base.OnBuilt();
            AddJob(new JobGlassMaker());
            
            // Each batch needs one Dye-tagged item and yields one StainedGlass.
            // CommissionStainedGlass always reads commissionsAvailable[0], so it relies on this
            // recipe being in that slot.
            commissionsAvailable.Add(new CommissionRecipe(new() {{ItemTag.Dye, 1}}, new KeyValuePair<Item, int>(new StainedGlass(), 1), GoldCostPerStainedGlassRecipe, HoursOfWorkPerStainGlassCommission, StainedGlassDC));
        }

        public override List<Item> ProduceItems(Random random)
        {
            return ProduceFromJob();
        }

        /// <summary>
        /// Builds the menu in a fixed order: ready notice, commission section, pickup section,
        /// goods for sale. The headers for the first, pickup and goods sections are added only when
        /// those sections have entries.
        /// </summary>
        protected override void RefreshTradeMenuInternal(object payload = null)
        {
            // Handle pickup notifications
            if (completedCommissions.Count > 0)
            {
                // Sets the greeting whenever anything awaits pickup, before any menu entries are
                // added.
                SystemConversation.SetPrimaryConversationText("Your Stained Glass is Ready to be Picked Up!");
            }
            
            // Commission Stuff
            if(commissionsAvailable != null && commissionsAvailable.Count > 0)
            {
                HUDController.Instance.AddTradeHeaderToMenu(new()
                {
                    headerText = "Stained Glass",
                    filter = NPCMenuFilter.Materials
                });
            }
            // One entry per recipe. Every entry calls CommissionStainedGlass, which always works
            // on the first recipe.
            foreach (CommissionRecipe recipe in commissionsAvailable)
            {
                GenerateCommissionMenuItem(recipe);
            }
            
            // Add pick up options
            if (completedCommissions.Count > 0)
            {
                HUDController.Instance.AddTradeHeaderToMenu(new()
                {
                    headerText = "Completed Commissions",
                    filter = NPCMenuFilter.Materials
                });
                
                // One entry per finished stack. Selecting any of them runs PickupCommission, which
                // collects every stack at once.
                foreach (ItemAggregate aggregate in completedCommissions)
                {
                    GeneratePickupMenuItem(aggregate);
                }
            }
            
            // Additional sale items
            List<ItemAggregate> itemsOfParticularInterest = inventory.GetAllItemsAsAggregates(false).OrderBy(x => x.Name).ToList();
            
            // Stock is taken from inventory and sorted by name. The Goods header appears only when
            // something is in stock.
            if (itemsOfParticularInterest.Count > 0)
            {
                HUDController.Instance.AddTradeHeaderToMenu(new()
                {
                    headerText = "Goods",
                    filter = NPCMenuFilter.Goods
                });
            }
            
            foreach (ItemAggregate aggregate in itemsOfParticularInterest)
            {
                GenerateBuyItem(aggregate);
            }
        }

        /// <summary>
        /// Opens the quantity slider for the first recipe. The slider's upper bound comes from
        /// GetMaximumRecipesAvailable, and confirming passes the chosen count to
        /// ConfirmedCommission.
        /// </summary>
        public void CommissionStainedGlass()
        {
            Player.Log("Player is attempting to commission glass from a glassmaker");
            SystemConversation.SetPrimaryConversationText("Happy to make stained glass in any color you want, if you've got the dye.");

            CommissionRecipe recipe = commissionsAvailable[0];
            
            Messenger<CommissionRecipe, int, Action<int, CommissionRecipe>>.Broadcast(Events.ShowCommissionSlider, recipe, GetMaximumRecipesAvailable(recipe), ConfirmedCommission);
        }

        private void GenerateCommissionMenuItem(CommissionRecipe recipe)
        {
            // The entry shows the recipe's product, with the description for a single batch.
            Item toCommission = recipe.produces.Key;
            
            NPCMenuOptionData menuData = new()
            {
                icon = toCommission.GetIcon(),
                name = toCommission.GetName(),
                description = recipe.GetMenuDescription(1),
                filter = NPCMenuFilter.Materials,
                action = (serviceTemplate) =>
                {
                    // Will open a menu letting us select the number to make
                    CommissionStainedGlass();
                }
            };
            
            HUDController.Instance.AddTradeItemToMenu(menuData);
        }
        
        private void GeneratePickupMenuItem(ItemAggregate aggregate)
        {
            NPCMenuOptionData menuData = new()
            {
                icon = aggregate.item.GetIcon(),
                name = $"Pick up completed {aggregate.item.GetName()}",
                description = "Pick up your completed commissions!",
                filter = NPCMenuFilter.Materials,
                action = (serviceTemplate) =>
                {
                    PickupCommission();
                }
            };
            
            HUDController.Instance.AddTradeItemToMenu(menuData);
        }

        private void GenerateBuyItem(ItemAggregate aggregate)
        {
            // The stock item itself is cast and reused as the purchasable service. Its cost starts
            // at the item's gold value, then PriceAdjuster.CalculateBuyPrice sets the price for
            // this building; actionId ties the purchase to the current scene state.
            ItemOrService service = (ItemOrService)aggregate.item;
            service.actionId = HUDController.Instance.currentScene.state;
            service.cost = aggregate.item.GetGoldValue();
            PriceAdjuster.CalculateBuyPrice(service, this);

            NPCMenuItemOrService menuData = new(service)
            {
                icon = aggregate.item.GetIcon(),
                name = aggregate.item.GetName(),
                description = aggregate.item.GetMenuDescription(),
                quantity = aggregate.quantity,
                filter = NPCMenuFilter.Goods,
                action = (serviceTemplate) =>
                {
                    Buy(service);
                }
            };
            
            HUDController.Instance.AddTradeItemToMenu(menuData);
        }
        
        /// <summary>
        /// Hides the commission slider. This runs on confirm, on pickup and on leaving, so the
        /// slider never stays open over another view.
        /// </summary>
        public void ClosePopup()
        {
            Messenger.Broadcast(Events.HideCommissionSlider);
        }

        protected override void MenuOptionLeaveBuildingInternalBefore(object payload)
        {
            ClosePopup();
        }

        /// <summary>
        /// Moves as much of each finished stack as the player's inventory can hold. With 5 stained
        /// glass waiting and room for 3, the player gets 3 and 2 stay listed for a later visit.
        /// </summary>
        public void PickupCommission()
        {
            ClosePopup();
            
            foreach (ItemAggregate aggregate in completedCommissions)
            {
                int maxCanFit = Math.Min(Game.Instance.player.inventory.GetMaxItemsCouldBeAdded(aggregate.item), aggregate.quantity);
                Game.Instance.player.inventory.Add(aggregate.item, maxCanFit);
                aggregate.quantity -= maxCanFit;
                
                Player.Log($"Player has picked up commission {aggregate.item} from a glassmaker");
            }
            
            // Remove empty aggregates
            foreach (ItemAggregate aggregate in completedCommissions.Where(x => x.quantity <= 0).ToList())
            {
                // Emptied stacks are first gathered into a separate list, because removing from
                // completedCommissions while enumerating it directly would throw.
                completedCommissions.Remove(aggregate);
            }
            
            // Close menu and Return
            ShowStartMenu();
        }

        /// <summary>
        /// Charges for and queues the chosen number of batches. The adjusted price per batch is
        /// cast to int, so 3 batches at an adjusted 1050 cost 3150 gold. Ingredients are removed by
        /// tag at count times the per-batch need, for example 3 dye for 3 batches. The gold goes
        /// into this building's inventory.
        /// </summary>
        public override void ConfirmedCommission(int recipeCount, CommissionRecipe recipe)
        {
            ClosePopup();
            ShowStartMenu();
            
            int priceOfIndividualRecipe = (int)PriceAdjuster.AdjustBuyPrice(recipe.goldCostPerRecipe, recipe.produces.Key, this);

            int totalPrice = recipeCount * priceOfIndividualRecipe;
            Inventory pinv = Game.Instance.player.inventory;
            foreach (var need in recipe.needs)
            {
                pinv.RemoveByTag(need.Key, recipeCount * recipe.needs[need.Key]);
            }
            pinv.PayGold(totalPrice, inventory);

            // Appended to the back of the queue, so the job starts only after earlier commissions
            // finish.
            commissionJobs.Add(new CommissionJob(recipeCount, new StainedGlass(), recipe.hoursOfWork, this));

        }

        /// <summary>
        /// Treats the finished job as the front of the queue and removes index 0. An empty queue is
        /// skipped. The finished stack is always added for pickup.
        /// </summary>
        public override void OnCommissionCompletion(ItemAggregate newItems)
        {
            // Remove Current Job
            if (commissionJobs.Count > 0)
            {
                commissionJobs.RemoveAt(0);
            }
            
            completedCommissions.Add(newItems);
        }

        /// <summary>
        /// Progress happens only on player visits, and only while at least one worker is active.
        /// The elapsed time since the last visit goes to the front job alone.
        /// </summary>
        protected override void OnPlayerVisitInternal(Random random, WorldDateDifference time)
        {
            if (commissionJobs.Count > 0 && GetWorkersActive().Count > 0)
            {
                commissionJobs[0].UpdateCommissionCompletion(time);
            }
        }
        public void CheckCurrentCommissions(Object payload)
        {
            foreach (CommissionJob job in commissionJobs)
            {
            }
        }
        /// <summary>
        /// Upper bound for the commission slider. Ingredient counts come from integer division of
        /// the items held per tag by the per-batch need, so 4 dye with a need of 1 gives 4.
        /// </summary>
        public int GetMaximumRecipesAvailable(CommissionRecipe recipe)
        {
            int maxRecipes = 0;
            int checkRecipes = 0;
            foreach (var need in recipe.needs)
            {
                checkRecipes = Game.Instance.player.inventory.GetItemsWithTag(need.Key).Count / need.Value;
                maxRecipes = maxRecipes <= checkRecipes ? checkRecipes : maxRecipes;
            }
            
            // The result is capped by how many base recipe costs the player's gold covers. With
            // 3500 gold at 1000 each, integer division caps it at 3.
            checkRecipes = Game.Instance.player.inventory.Gold / recipe.goldCostPerRecipe;
            maxRecipes = maxRecipes <= checkRecipes ? maxRecipes : checkRecipes;
            return maxRecipes;
        }

    /// <summary>
    /// If this building was already written during the current save, its existing row id is
    /// returned, so an object reached twice is saved once. Otherwise a new row is registered and
    /// filled from this building.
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
            /// <summary>
            /// These fields are assigned list references by SetBaseLocationRow and SetBaseLocation.
            /// The row and the building therefore share the same list objects instead of copies.
            /// </summary>
            List<CommissionJob> commissionJobs = new List<CommissionJob>();
            public List<ItemAggregate> completedCommissions = new();
            public BuildingDataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(BuildingDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // Builds a workshop with constructor defaults. SetBaseLocation then overwrites its
                // base state and both commission lists from the row.
                GlassMakersWorkshop newObject = new GlassMakersWorkshop();
                SetBaseLocation(newObject);
                return newObject;
            }
            public override void SetBaseLocationRow(Location location)
            {
                base.SetBaseLocationRow(location);
                GlassMakersWorkshop glassMakersWorkshop = (GlassMakersWorkshop)location;
                commissionJobs = glassMakersWorkshop.commissionJobs;
                completedCommissions = glassMakersWorkshop.completedCommissions;
            }

            public override void SetBaseLocation(Location location)
            {
                base.SetBaseLocation(location);
                ((GlassMakersWorkshop)location).commissionJobs = commissionJobs;
                ((GlassMakersWorkshop)location).completedCommissions = completedCommissions;
            }
        }
    }
}
