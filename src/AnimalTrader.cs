/*
 * Runs a draft-animal shop that restocks the owner's creatures, sells them to the player subject
 * to capacity and skill checks, buys the player's unloaded animals, and sells a week of
 * animal-handling training. GenerateInventory clears and regenerates the owner's stock.
 * BuildBaseList and BuildSellList turn the owner's and the player's creatures into trade menu
 * entries. Their menu actions call the Attempt methods, which either show a refusal line or finish
 * the trade, then return to the start menu. Each finished trade moves the creature between Owner
 * and the player and broadcasts the player's new animal count.
 */
using Archmage.Creatures;
using Archmage.Services;
using Defiance;
using Defiance.SaveSystem;
using System.Linq;

namespace Archmage
{
    public class AnimalTrader : Building
    {
        public AnimalTrader() : base()
        {
            name = "Animal Trader";
            menuPrompt = "Animal Trader";
            helpText = "Buy/Sell Animals";
            canVisit = true;
            baseBackground = "Textures/scene/AnimalTrader";
            buildingCategory = BuildingCategory.Service;
            buildingType = BuildingType.AnimalTrader;

            minimumTownSize = TownSize.SmallTown;
            minimumEconomy = EconomyState.Average;

            onlyOnePerTown = true;

            // audio
            buildingAudioData.audioID = "AMB_Town_AnimalTrader_Med";

            needs.Add(ItemTag.Grain);
        }

        public Merchant Merchant
        {
            // The merchant is looked up through the town under Facts.merchant, not through this
            // building's own jobs.
            get { return town.Get<Merchant>(Facts.merchant); }
        }

        public override void OnBuilt()
        {
            
            base.OnBuilt();
            AddJob(new Merchant());
        }

        public override void GenerateInventory(System.Random random, Inventory inventory)
        {
            // ToList takes a snapshot first, so removing each creature does not disturb the loop's
            // enumeration.
            foreach (var creature in Owner.GetCreatures().ToList())
            {
                Owner.RemoveCreature(creature);
            }
            
            // If any needed tag (only Grain here) cannot be reached from the town, the method
            // returns after the stock was already cleared, so the shop has no animals until the
            // next generation.
            foreach (var itemTag in this.needs)
            {
                if (!this.town.SourceIsAccessible(itemTag))
                    return;
            }
            
            GenerateAnimals(random);
        }

        protected override void BuildBaseList()
        {
            // The draft-animal header is added only when there is stock to list under it.
            if (Owner.GetCreatures().Any())
            {
                var draftHeader = new NPCMenuHeaderData();
                draftHeader.headerText = "Draft Animals";
                draftHeader.filter = NPCMenuFilter.DraftAnimal;
                HUDController.Instance.AddTradeHeaderToMenu(draftHeader);
            }

            foreach (Creature creature in Owner.GetCreatures())
            {
                GenerateAnimalItem(creature);
            }
            
            // The training header and option are added whatever the stock, so training is offered
            // even when there are no animals for sale.
            var header = new NPCMenuHeaderData();
            header.headerText = "Animal Training";
            header.filter = NPCMenuFilter.Action;
            HUDController.Instance.AddTradeHeaderToMenu(header);

            var data = new NPCMenuOptionData();
            data.icon = "Action";
            data.name = "Train Animal Handling";
            data.description = "Spend a week with the animals. +20 EXP Handle Animal";
            data.filter = NPCMenuFilter.Action;
            data.action = (Service ServiceTemplate) => {
                // Passing a week of hours and 20 experience matches the description text shown for
                // this option.
                TrainAnimalHandling(WorldDate.hoursPerWeek, 20);
            };
            HUDController.Instance.AddTradeItemToMenu(data);
        }

        private void GenerateAnimalItem(Creature creature)
        {
            ItemOrService service = creature;
            service.removefromInventory = false;
            service.putInInventory = false;
            service.cost = creature.GetGoldValue();
            // The creature is neither put into nor removed from an inventory; the transfer is done
            // by NewAnimal, set here as the execute method.
            service.executeMethod = NewAnimal;

            // The base cost is the creature's gold value, and the buy price for this shop is then
            // worked out from it.
            PriceAdjuster.CalculateBuyPrice(service, this);

            var data = new NPCMenuItemOrService(service);
            data.name = creature.name;
            data.icon = creature.GetIcon();
            data.description = UITextCreature.GetShopDescription(creature);
            data.quantity = 1;
            data.filter = NPCMenuFilter.DraftAnimal;
            data.action = (Service serviceTemplate) => {
                AttemptBuyingAnimal(service, creature);
            };

            HUDController.Instance.AddTradeItemToMenu(data);
        }

        private void AttemptBuyingAnimal(ItemOrService service, Creature creature)
        {
            Player.Log($"Player is trying to buy creature {creature.name} with template id {creature.raceTemplateId}");
            // Capacity is checked before skill, so a player at the limit is refused even if
            // skilled enough; for example, with DraftAnimalMax 2 and two creatures owned, the
            // first message appears. Otherwise a creature whose required training exceeds the
            // player's total HandleAnimal value is refused, and only when both checks pass does
            // Buy run.
            if (Game.Instance.player.GetCreatures().Count() >= Game.Instance.DraftAnimalMax)
            {
                SystemConversation.SetPrimaryConversationText("Looks like you have all the draft creatures you can handle! When you increase your animal handling I'll happily sell you another animal.", true);
            }
            else if (creature.GetAnimalTrainingSkillRequired() > Game.Instance.player.GetTotalStatValue(Stat.HandleAnimal))
            {
                SystemConversation.SetPrimaryConversationText("Looks like you're not quite skilled enough to handle this one. When you increase your animal handling I'll happily sell it to you.", true);
            }
            else
            {
                Buy(service);
            }
            // The start menu is shown after every outcome, so the lists are rebuilt with the new
            // owners.
            ShowStartMenu(null);
        }

        protected override void BuildSellList()
        {
            foreach (var creature in Game.Instance.player.GetCreatures())
            {
                NPCMenuOptionData data = new NPCMenuOptionData();
                data.name = UITextCreature.GetName(creature);
                data.description = UITextCreature.GetShopDescription(creature);
                data.quantity = 1;
                data.basePrice = creature.GetGoldValue();
                data.icon = creature.GetIcon();
                data.filter = NPCMenuFilter.DraftAnimal;
                data.action = (Service serviceTemplate)=>
                {    
                        // The lambda reads data.adjustedPrice when the option is clicked, after
                        // CalculateSellPrice below has filled it in, so the sale uses the adjusted
                        // price rather than basePrice.
                        AttemptSellingAnimal(creature, data.adjustedPrice);
                };

                PriceAdjuster.CalculateSellPrice(data, creature, this);

                HUDController.Instance.AddTradeItemToMenu(data);
            }
        }

        private void AttemptSellingAnimal(Creature creature, int price)
        {
            Player.Log($"Player is trying to sell creature {creature.name} with template id {creature.raceTemplateId}");
            // A creature with no inventory counts as empty; one still carrying items is refused.
            if (creature.inventory == null || creature.inventory.IsEmptyOfItems())
            {
                SellAnimal(creature, price);
            }
            else
            {
                SystemConversation.SetPrimaryConversationText("I can't evaluate an animal that is loaded down with baggage! Empty its inventory and we'll talk.", true);
            }
            ShowStartMenu(null);
        }

        void TrainAnimalHandling(float timeTraining, int amount)
        {
            Player.Log("Player trained Animal Handling for " + timeTraining.ToString("N1") + " hours.");
            // Passing time, adding experience and showing the summary all run inside the fade
            // action, which FadeHelper runs with a time-passing effect.
            System.Action fadeAction = new System.Action(() =>
            {
                Game.Instance.PassHours(timeTraining);
                Game.Instance.player.GetStats().AddStatExp(Stat.HandleAnimal, amount);
                WindowSummary.Create("Animal Training Complete", "You spent a week learning to better care for the animals.", "Textures/EventCards/handleanimal");
            });

            Game.Instance.screenFadeManager.FadeHelper(fadeAction, new TimePassingSFE());
        }

        void NewAnimal(object payload)
        {
            // A payload that is not a Creature is logged with its type and ignored.
            Creature creature = payload as Creature;

            if (creature == null)
            {
                DLogger.Error(891, $"Tried to create a new animal with an invalid payload of type {payload.GetType()}", ProcessTag.Archmage);
                return;
            }

            // The creature leaves the owner before joining the player, so it is never listed in
            // both places.
            Owner.RemoveCreature(creature);
            Game.Instance.player.AddCreature(creature);
            UpdateCapacityData();
            ShowStartMenu(null);
        }

        void SellAnimal(object payload, int price)
        {
            Creature creature = payload as Creature;

            if (creature == null)
            {
                DLogger.Error(892, $"Tried to sell an animal with an invalid payload of type {payload.GetType()}", ProcessTag.Archmage);
                return;
            }

            // The agreed price is paid from the shop's inventory to the player before the creature
            // changes hands.
            inventory.PayGold(price, Game.Instance.player);
            Game.Instance.player.RemoveCreature(creature);
            Owner.AddCreature(creature);
            UpdateCapacityData();
            Player.Log($"Player sold creature {creature.name} with template id {creature.raceTemplateId} for {price}");
            ShowStartMenu(null);
        }

        void GenerateAnimals(System.Random random)
        {
            var numToMake = 0;
            // Stock is one StandardMountSpecies creature plus three random batches created with
            // first argument 0, 1 and 2, sized by RandomRange(1, 2), RandomRange(2, 3) and
            // RandomRange(2, 3). For example, rolls of 1, 2 and 3 give 1 + 1 + 2 + 3 = 7
            // creatures.
            Creature creature = Creatures.Creatures.CreateNewCreature(0, "StandardMountSpecies");
            Owner.AddCreature(creature);

            numToMake = utility.RandomRange(random, 1, 2);
            for (int i = 0; i < numToMake; ++i)
            {
                creature = Creatures.Creatures.CreateNewCreature(0, null);
                Owner.AddCreature(creature);
            }

            numToMake = utility.RandomRange(random, 2, 3);
            for (int i = 0; i < numToMake; ++i)
            {
                creature = Creatures.Creatures.CreateNewCreature(1, null);
                Owner.AddCreature(creature);
            }

            numToMake = utility.RandomRange(random, 2, 3);
            for (int i = 0; i < numToMake; ++i)
            {
                creature = Creatures.Creatures.CreateNewCreature(2, null);
                Owner.AddCreature(creature);
            }
        }

        void UpdateCapacityData()
        {
            var totalAnimals = Game.Instance.player.GetCreatures().Count();
            // With three animals and a limit of four, the text reads " Handle Animals :3/4".
            var textToSet = $" Handle Animals :{totalAnimals}/{Game.Instance.DraftAnimalMax}";
            Messenger<string>.Broadcast(Events.UpdateCapacityWindowData, textToSet);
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
                AnimalTrader building = new AnimalTrader();
                SetBaseLocation(building);
                return building;
            }

            public override void SetBaseLocationRow(Location location)
            {
                // No location fields are added beyond those the base writes.
                base.SetBaseLocationRow(location);

            }
        }


        
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            var row = new AnimalTrader.BuildingDataRow();
            
            GameSaveSystem.SaveRow(row, this);

            row.SetBaseLocationRow(this);

            return row.id;
        }

        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);
        }
        #endregion
    }
}
