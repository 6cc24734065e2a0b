/*
 * A large town service building where the player buys and sells books and picks magic actions.
 * BuildBaseList fills the buy side with a "Books for Sale" header and one entry per book in the
 * building's inventory. It then adds an "Actions" header with a research option for each school
 * and further options that depend on feature toggles. BuildSellList offers the player's unread,
 * non-personal books. Each menu option carries a lambda that calls Buy or Sell, changes a player
 * stat, or broadcasts an event to open a UI; saving follows the shared CreateDataRow and
 * BuildingDataRow steps.
 */
using System.Linq;
using Archmage.Services;

namespace Archmage
{
    /*
     * http://localhost:5000/docs/building.html#Conclave
     */
    public class Conclave : Building
    {
        public Conclave()
        {
            buildingCategory = BuildingCategory.Service;
            buildingType = BuildingType.Conclave;
            buildingSize = BuildingSize.Large;
            onlyOnePerTown = true;
            menuPrompt = "Conclave Chapter";
            name = "Conclave Chapter Office";
            canVisit = true;
            baseBackground = "Textures/scene/Conclave";
            helpText = "A place of study, discussion, and administration of magic.";
            flavorText = "I may not like what Magius says, but I cannot deny him the right to say it.";
            openTime = 0;
            closeTime = 24;
            minimumTownSize = TownSize.LargeTown;
            minimumEconomy = EconomyState.Average;
            buildingAudioData.audioID = "AMB_Town_Conclave_Med";
            needs.Add(ItemTag.Paper);
            OwnerJobType = JobType.ConclaveChapterHead;
        }

        public override void OnBuilt()
        {
            base.OnBuilt();
            AddJob(new JobConclaveChapterHead());
            // Integer division: quality 13 gives 4 + 13/6 = 4 + 2 = 6 slots.
            inventorySize = 4 + quality / 6;
        }

        public override void GenerateInventory(System.Random random, Inventory inventory)
        {
        }

        protected override void BuildBaseList()
        {
            var header = new NPCMenuHeaderData();
            var books = inventory.GetItemsOfType(typeof(Book));
            // The books header is added only when the inventory holds at least one book.
            if (books != null && books.Count > 0)
            {
                header.headerText = "Books for Sale";
                header.filter = NPCMenuFilter.Treasure;
                HUDController.Instance.AddTradeHeaderToMenu(header);
            }

            // Each element is cast to Book as the loop runs.
            foreach (Book book in books)
            {
                GenerateBuyItem(book);
            }

            //Actions
            header = new NPCMenuHeaderData();
            header.headerText = "Actions";
            header.filter = NPCMenuFilter.Action;
            HUDController.Instance.AddTradeHeaderToMenu(header);

            GenerateResearchMagicItems();
            if (Constants.FeatureToggles.MageTower) GenerateTowerBlueprintItems();
            if (Constants.FeatureToggles.Letters) GenerateWritingItems();
            if (Constants.FeatureToggles.Enchanting) GenerateEnchantItem();
            if (Constants.FeatureToggles.InfusingGems) GenerateInfuseItem();
        }

        private void GenerateBuyItem(Book book)
        {
            // The book itself is used as the purchasable service; its base cost is the book's gold
            // value, and CalculateBuyPrice then applies this building's pricing.
            var bookService = (ItemOrService)book;
            bookService.cost = book.GetGoldValue();

            PriceAdjuster.CalculateBuyPrice(bookService, this);

            var sellOption = new NPCMenuItemOrService(bookService);
            sellOption.icon = book.GetIcon();
            sellOption.name = book.GetName();
            sellOption.description = book.GetMenuDescription();
            sellOption.quantity = 1;
            sellOption.filter = NPCMenuFilter.Treasure;
            // The lambda ignores its argument and buys the captured book.
            sellOption.action = serviceTemplate =>
            {
                Buy(bookService);
            };

            HUDController.Instance.AddTradeItemToMenu(sellOption);
        }

        private void GenerateResearchMagicItems()
        {
            // Every School value except None becomes its own research option.
            foreach (School school in System.Enum.GetValues(typeof(School)).OfType<School>()
                         .Where(s => s != School.None))
            {
                var option = new NPCMenuOptionData();
                option.icon = "Action";
                option.name = $"Research {school}";
                option.description = $"Spend a few days researching {school}";
                option.filter = NPCMenuFilter.Action;

                // Direct the player to the MagicResearch system for research
                option.action = serviceTemplate => { MagicResearch.BasicResearch(school); };
                HUDController.Instance.AddTradeItemToMenu(option);
            }
        }

        private void GenerateTowerBlueprintItems()
        {
            var playerStats = Game.Instance.player.GetStats();
            NPCMenuOptionData blueprintPortalRoom;
            
            // Each blueprint is offered only while its stat flag is false; the same local variable
            // holds each option in turn.
            if (!playerStats.GetBool("BlueprintLibrary"))
            {
                blueprintPortalRoom = GenerateTowerBlueprintItem("Blueprint: Library", "Purchase to build Libraries in your tower. Allows you to Research Magic more effectively.", "BlueprintLibrary", 1500);
                HUDController.Instance.AddTradeItemToMenu(blueprintPortalRoom);
            }
            
            if (!playerStats.GetBool("BlueprintBlastChamber"))
            {
                blueprintPortalRoom = GenerateTowerBlueprintItem("Blueprint: Blast Chamber", "Purchase to build Blast Chambers in your tower. Allows you to Experiment with Magic.", "BlueprintBlastChamber", 2500);
                HUDController.Instance.AddTradeItemToMenu(blueprintPortalRoom);
            }
            
            if (!playerStats.GetBool("BlueprintPortalRoom"))
            {
                blueprintPortalRoom = GenerateTowerBlueprintItem("Blueprint: Portal Room", "Purchase to build Portal Chambers in your tower. Allows you to travel quickly to other towers containing portals.", "BlueprintPortalRoom", 5000);
                HUDController.Instance.AddTradeItemToMenu(blueprintPortalRoom);
            }
        }

        private NPCMenuOptionData GenerateTowerBlueprintItem(string optionName, string description, string blueprintBool, int cost)
        {
            // Equip the service with an action & onPurchase method
            var service = new ItemOrService(optionName, "Blueprint", cost, 0, 0);
            // When the service's executeMethod is invoked, it sets the named stat flag to true,
            // and the offer is dropped the next time the list is built.
            service.executeMethod = obj =>
            {
                var playerStats = Game.Instance.player.GetStats();
                playerStats.SetBool(blueprintBool, true);
            };

            // The price is adjusted for this building before the menu item copies the service.
            PriceAdjuster.CalculateBuyPrice(service, this);

            return new NPCMenuItemOrService(service)
            {
                icon = "blueprintA",
                name = optionName,
                description = description,
                filter = NPCMenuFilter.Action,
                action = serviceTemplate => { Buy(service); }
            };
        }

        private void GenerateWritingItems()
        {
            var option = new NPCMenuOptionData();
            option.icon = "Write letter";
            option.name = "Write Letter";
            option.description = "Write a letter to send to someone you know";
            option.filter = NPCMenuFilter.Action;
            option.action = serviceTemplate => { WriteLetter(); };

            HUDController.Instance.AddTradeItemToMenu(option);
        }

        private void GenerateEnchantItem()
        {
            var option = new NPCMenuOptionData();
            option.icon = "Enchant Item";
            option.name = "Enchant Items";
            option.description = "Go to the Enchanting Room";
            option.filter = NPCMenuFilter.Action;
            option.action = serviceTemplate => { EnchantingTable(); };

            HUDController.Instance.AddTradeItemToMenu(option);
        }

        private void GenerateInfuseItem()
        {
            var option = new NPCMenuOptionData();
            option.icon = "Infuse Gem";
            option.name = "Infuse Gems";
            option.description = "Go to the Infusion Station";
            option.filter = NPCMenuFilter.Action;
            option.action = serviceTemplate => { InfusionStation(); };

            HUDController.Instance.AddTradeItemToMenu(option);
        }


        protected override void BuildSellList()
        {
            var books = Game.Instance.player.inventory.GetItemAggregatesOfType(typeof(Book));
            foreach (var book in books)
            {
                GenerateSaleItem(book);
            }
        }

        private void GenerateSaleItem(ItemAggregate aggregate)
        {
            // Only unread books that are not BookPersonal can be sold; the cast relies on the
            // aggregates having been fetched by the Book type.
            if (!((Book)aggregate.item).read && !(aggregate.item is BookPersonal))
            {
                var bookService = (ItemOrService)aggregate.item;
                // The current scene state is stored on the service as its actionId before it is
                // priced.
                bookService.actionId = HUDController.Instance.currentScene.state;
                bookService.cost = aggregate.item.GetGoldValue();

                PriceAdjuster.CalculateSellPrice(bookService, this);

                var sellOption = new NPCMenuItemOrService(bookService);
                sellOption.icon = aggregate.item.GetIcon();
                sellOption.name = aggregate.item.GetName();
                sellOption.description = aggregate.item.GetMenuDescription();
                // Each entry sells one copy, whatever the size of the aggregate.
                sellOption.quantity = 1;
                sellOption.filter = NPCMenuFilter.Treasure;
                sellOption.action = serviceTemplate =>
                {
                    Sell(bookService);
                };

                HUDController.Instance.AddTradeItemToMenu(sellOption);
            }
        }

        private void ExperimentationPanel()
        {
            Player.Log("Player has chosen to experiment at the Conclave");
            ExperimentationUI.Create();
        }

        private void WriteLetter()
        {
            Player.Log("Player has chosen to write a letter at the Conclave");
            // The writing UI is opened through a broadcast, with WritingType choosing a letter.
            Messenger<WritingType>.Broadcast(Events.ShowWriting, WritingType.Letter);
        }

        private void WriteBook()
        {
            Messenger<WritingType>.Broadcast(Events.ShowWriting, WritingType.Book);
        }

        private void WriteSong()
        {
            Messenger<WritingType>.Broadcast(Events.ShowWriting, WritingType.Song);
        }
        
        private void EnchantingTable()
        {
            Player.Log("Player has chosen to enchant an item at the Conclave");
            // The enchant box is opened by an event, and then the conversation text is set.
            Messenger.Broadcast(Events.ShowEnchantBox);
            SystemConversation.SetPrimaryConversationText("Make a fine piece of equipment even finer.", true);
        }
        
        private void InfusionStation()
        {
            Player.Log("Player has chosen to infuse an item at the Conclave");
            // Works the same way as EnchantingTable, but opens the infuse box.
            Messenger.Broadcast(Events.ShowInfuseBox);
            SystemConversation.SetPrimaryConversationText("It only had value, now it has use.", true);
        }

        public override ulong CreateDataRow()
        {
            // A building already in visitedObjects returns its existing id instead of writing a
            // new row.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }

            var buildingDataRow = new BuildingDataRow();
            GameSaveSystem.SaveRow(buildingDataRow, this);
            buildingDataRow.SetBaseLocationRow(this);
            return buildingDataRow.id;
        }


        public class BuildingDataRow : AbstractBuildingDataRow
        {
            public BuildingDataRow()
            {
                id = GameSaveSystem.GetNextId();
                // rowType is the full nested type name, for example
                // "Archmage.Conclave+BuildingDataRow".
                rowType = typeof(BuildingDataRow).ToString();
            }
            
            public override Defiance.SaveSystem.ISaveable Extract()
            {
                // A new Conclave supplies the constructor defaults before SetBaseLocation restores
                // the saved base fields.
                var building = new Conclave();
                SetBaseLocation(building);
                return building;
            }
        }
    }
}
