/*
 * Models a town inn whose trade menu offers dine-in food, drinks, gambling, performing and hero
 * hiring, and where visiting NPCs eat, drink or gamble. The innkeeper job's SourceSupplies fills
 * menuFood and menuDrink whenever either list is empty. RegenerateInventory clears both lists, so
 * the next menu refresh sources them again. RefreshTradeMenuInternal adds each header before its
 * items. Each item's action calls Buy with a priced ItemOrService whose executeMethod (Eat or
 * Drink) runs on purchase. The nested BuildingDataRow saves drinks and quest givers as row IDs
 * that FillReference resolves later, and keeps the food recipes on the row as objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class Inn : Building
    {
        /// <summary>
        /// Recipes offered for dine-in. Each entry's makes is cast to Food wherever it is read, so
        /// it must hold a Food.
        /// </summary>
        public List<Recipe> menuFood = new List<Recipe>();

        /// <summary>
        /// Drinks on offer. If this list or menuFood is empty, RefreshFoodAndDrinkIfNecessary
        /// sources supplies again.
        /// </summary>
        public List<Drink> menuDrink = new List<Drink>();

        /// <summary>
        /// BuildingDataRow saves these characters as row IDs, and FillReference restores them.
        /// </summary>
        public List<Character> questGivers = new List<Character>();

        /// <summary>
        /// First innkeeper job among this building's jobs, or null when there is none. It is looked
        /// up again on each access.
        /// </summary>
        JobInnkeeper Innkeeper => jobs.OfType<JobInnkeeper>().FirstOrDefault();

        /// <summary>
        /// People here whose job fact is a non-null job of type Hero, minus the player's current
        /// followers. As a property it rebuilds the list on every read, so each access queries the
        /// people present again.
        /// </summary>
        public List<Character> HeroesHere => GetAllPeopleHere()
            .Where(p => p.Has<Job>(Facts.job)
            .AndNot(null)
            .And(job => job.JobType == JobType.Hero))
            .Where(p => 
                !Game.Instance.player.followers.Contains(p))
            .ToList();

        /// <summary>
        /// Sets up the inn as a one-per-town service building with beds, open from hour 0 to 24, so
        /// it never closes by the clock. Its needs are ale, wine, spirit and livestock.
        /// </summary>
        public Inn()
        {
            buildingCategory = BuildingCategory.Service;
            buildingType = BuildingType.Inn;
            onlyOnePerTown = true;
            menuPrompt = "Inn";
            name = GenerateName(random);
            hasBeds = true;
            openTime = 0;
            closeTime = 24;
            helpText = "A place to eat, drink, and recover Stamina.  Meet townsfolk and get the latest news.";
            flavorText = "I've never met a cold ale I didn't like.";
            canVisit = true;
            baseBackground = "Textures/scene/Inn";
            minimumTownSize = TownSize.Village;
            minimumEconomy = EconomyState.Destitute;
            buildingAudioData.audioID = "AMB_Town_Inn_Med";
            needs.Add(ItemTag.Ale);
            needs.Add(ItemTag.Wine);
            needs.Add(ItemTag.Spirit);
            needs.Add(ItemTag.Livestock);
            OwnerJobType = JobType.Innkeeper;

        }

        public override void OnBuilt()
        {
            base.OnBuilt();

            var ik = town.Innkeeper;
            // Quality is the integer average of two d100 rolls. For example, rolls of 30 and 71
            // give 101 / 2 = 50.
            quality = (utility.d100() + utility.d100()) / 2;

        }

        /// <summary>
        /// Seeds a new inn with 10 each of foodstuff, livestock and grains, passing false as the
        /// third argument each time.
        /// </summary>
        public override void GenerateInventory(Random random, Inventory inventory)
        {
            inventory.Add(new Foodstuff(), 10, false);
            inventory.Add(new Livestock(), 10, false);
            inventory.Add(new Grains(), 10, false);
        }

        public override void RegenerateInventory()
        {
            // Both menus are cleared before the base regeneration, so the next trade menu refresh
            // finds them empty and asks the innkeeper to source new supplies.
            menuFood.Clear();
            menuDrink.Clear();
            base.RegenerateInventory();
        }
        
        /// <summary>
        /// Builds the menu in display order: food header and dine-in items, drink header and
        /// drinks, then the Sleep and Actions headers, which are added on every call. Next come the
        /// optional Perform entry, Gamble, and hireable heroes when followers are enabled. The food
        /// and drink headers appear only when their lists hold entries.
        /// </summary>
        protected override void RefreshTradeMenuInternal(object payload = null)
        {
            Owner.Job.GetCurrentSkillTierData();

            // This must run before the menu lists are read, because it may fill them through the
            // innkeeper's sourcing.
            RefreshFoodAndDrinkIfNecessary();

            if (menuFood.Any())
            {
                NPCMenuHeaderData data = new NPCMenuHeaderData();
                data.headerText = "Food";
                data.filter = NPCMenuFilter.Food;
                HUDController.Instance.AddTradeHeaderToMenu(data);
            }

            foreach (var recipe in menuFood)
            {
                GenerateDineInItem(recipe);
            }
            if (menuDrink.Any())
            {
                NPCMenuHeaderData d = new NPCMenuHeaderData();
                d.headerText = "Drink";
                d.filter = NPCMenuFilter.Drink;
                HUDController.Instance.AddTradeHeaderToMenu(d);
            }
            foreach (var drink in menuDrink)
            {
                GenerateDrinkItem(drink);
            }


            NPCMenuHeaderData sleep = new NPCMenuHeaderData();
            sleep.headerText = "Sleep";
            sleep.filter = NPCMenuFilter.Sleep;
            HUDController.Instance.AddTradeHeaderToMenu(sleep);


            NPCMenuHeaderData actions = new NPCMenuHeaderData();
            actions.headerText = "Actions";
            actions.filter = NPCMenuFilter.Action;
            HUDController.Instance.AddTradeHeaderToMenu(actions);

            // Perform appears only when the feature toggle is on and CanPerform passes. Gamble
            // below is added without any condition.
            if (Constants.FeatureToggles.InnPerformance && CanPerform())
            {
                GeneratePerformItem();
            }

            GenerateGambleItem();

            if (Constants.FeatureToggles.Followers)
            {

                // HeroesHere is computed twice here, once for the header test and once for the
                // loop. GenerateHeroItem also skips anyone who is already a follower.
                if (HeroesHere.Any())
                {
                    NPCMenuHeaderData data = new NPCMenuHeaderData();
                    data.headerText = "Hire Heroes";
                    data.filter = NPCMenuFilter.HireHero;
                    HUDController.Instance.AddTradeHeaderToMenu(data);
                }

                foreach (var h in HeroesHere)
                {
                    GenerateHeroItem(h);
                }
            }
        }

        public void RefreshFoodAndDrinkIfNecessary()
        {
            // Sourcing is skipped only when both menus hold entries. Stocked food with an empty
            // drink menu still triggers it.
            if (menuFood.Any() && menuDrink.Any()) return;

            Innkeeper.SourceSupplies(inventory);
        } 

        /// <summary>
        /// Turns a recipe's product into a dine-in purchase. It stamps the food with the current
        /// time, a creator credit built from the owner's full name and the inn name, and everFresh.
        /// It then prices the food from its gold value, adjusted by PriceAdjuster for this inn. Eat
        /// runs on purchase, putInInventory is false, and the food is also handed back through the
        /// out parameter for its icon and description.
        /// </summary>
        public ItemOrService GetDineInService(Recipe recipe, out Food food)
        {
            food = (Food) recipe.makes;
            food.createdDate = Game.Instance.Now;
            food.creator = $"{Owner.FullName} of {name}";
            food.everFresh = true;

            ItemOrService ios = food;
            ios.actionId = "BUY_FOOD";
            ios.duration = 1f;
            ios.cost = food.GetGoldValue();
            PriceAdjuster.CalculateBuyPrice(ios, this);
            ios.executeMethod = Eat;
            ios.putInInventory = false;

            // Signature dishes get a highlighted name, which GenerateDineInItem then prefixes with
            // "Dine In: ".
            if (food.signature)
            {
                ios.name = ios.name.Highlight();
            }

            return ios;
        }

        private void GenerateDineInItem(Recipe recipe)
        {
            var service = GetDineInService(recipe, out var food);

            NPCMenuItemOrService data = new NPCMenuItemOrService(service);
            data.icon = food.GetIcon();
            data.name = "Dine In: " + service.name;
            data.description = food.GetMenuDescription();
            data.filter = NPCMenuFilter.Food;
            // The closure captures this service, so buying uses the price computed when the menu
            // was built.
            data.action = (serviceTemplate) =>
            {
                Buy(service);
            };
            HUDController.Instance.AddTradeItemToMenu(data);
        }

        /// <summary>
        /// Take-out variant with zero duration, the current scene state as its action ID, and
        /// Takeout as its execute method. The name is highlighted before pricing, and the label
        /// gets a "Take Out: " prefix.
        /// </summary>
        private void GenerateTakeOutItem(Recipe recipe)
        {
            Food food = (Food) recipe.makes;
            food.createdDate = Game.Instance.Now;
            food.creator = $"{Owner.FullName} of {name}";

            ItemOrService service = food;
            service.actionId = HUDController.Instance.currentScene.state;
            service.duration = 0f;
            service.cost = food.GetGoldValue();
            service.executeMethod = Takeout;
            if (food.signature)
            {
                service.name = service.name.Highlight();
            }
            
            
            PriceAdjuster.CalculateBuyPrice(service, this);
        
            NPCMenuItemOrService data = new NPCMenuItemOrService(service);
            data.icon = food.GetIcon();
            data.name = "Take Out: " + service.name;
            data.description = food.GetMenuDescription();
            data.filter = NPCMenuFilter.Food;
            data.action = (serviceTemplate) =>
            {
                Buy(service);
            };
            HUDController.Instance.AddTradeItemToMenu(data);
        }

        /// <summary>
        /// Drinks are priced from their gold value through PriceAdjuster. Their icon comes from the
        /// drink's source container, not from the drink itself.
        /// </summary>
        private void GenerateDrinkItem(Drink drink)
        {
            ItemOrService service = drink;
            service.actionId = "BUY_DRINK";
            service.cost = drink.GetGoldValue();
            service.executeMethod = Drink;
            PriceAdjuster.CalculateBuyPrice(service, this);
        
            NPCMenuItemOrService data = new NPCMenuItemOrService(service);
            data.icon = drink.sourceContainer.GetIcon();
            data.name = drink.GetName();
            data.description = drink.GetMenuDescription();
            data.filter = NPCMenuFilter.Drink;
            data.action = (serviceTemplate) =>
            {
                Buy(service);
            };
            HUDController.Instance.AddTradeItemToMenu(data);
        }

        /// <summary>
        /// Adds a Perform option whose action starts an inn performance encounter with a null
        /// payload.
        /// </summary>
        private void GeneratePerformItem()
        {
            NPCMenuOptionData k = new NPCMenuOptionData();
            k.icon = "Action";
            k.name = "Perform";
            k.description = EncounterInnPerformance.MenuDescription();
            k.filter = NPCMenuFilter.Action;
            k.action = (serviceTemplate) =>
            {
                Perform(null);
            };
            HUDController.Instance.AddTradeItemToMenu(k);
        }

        /// <summary>
        /// Adds the Gamble option, whose action calls Gamble with a null payload.
        /// </summary>
        private void GenerateGambleItem()
        {
            NPCMenuOptionData k = new NPCMenuOptionData();
            k.icon = "Action";
            k.name = "Gamble";
            k.description = "Test your luck in a game of chance.";
            k.filter = NPCMenuFilter.Action;
            k.action = (serviceTemplate) =>
            {
                Gamble(null);
            };
            HUDController.Instance.AddTradeItemToMenu(k);
        }

        /// <summary>
        /// Builds a hire entry from the hero job's hire object, priced from hireCost through
        /// PriceAdjuster. Characters already following the player, or whose job fact is not a
        /// JobHero, produce no entry.
        /// </summary>
        private void GenerateHeroItem(Character character)
        {
            if (Game.Instance.player.followers.Contains(character)) return;
            
            JobHero j = character.Get<Job>(Facts.job) as JobHero;


            if (j != null)
            {
                var service = j.GetHireObject();
                
                service.actionId = "HIRE_HERO";
                service.cost = j.hireCost;
                
                PriceAdjuster.CalculateBuyPrice(service, this);

                NPCMenuItemOrService c = new NPCMenuItemOrService(service);
                c.icon = "HireHero";
                c.name = service.name;
                c.description = "Hire " + character.FullName + " the hero to help you in battle.";
                c.filter = NPCMenuFilter.HireHero;
                c.action = (serviceTemplate) =>
                {
                    Buy(service);
                };
                HUDController.Instance.AddTradeItemToMenu(c);
            }
        }

        public override void OnRefreshMonthly()
        {
            base.OnRefreshMonthly();
        }

        private void UpdateHeroesHere(Random random)
        {
            // Picks a hero count with utility.ChooseWeighted over the array {1, 0, 2}. It then
            // fetches that many heroes, and each one visits this building and simulates with the
            // player nearby.
            var count = utility.ChooseWeighted(random, new int[] {1,0,2});
            var heroes = Game.Instance.GetHeroes(random, count);
            foreach (var h in heroes)
            {
                CharacterVisit(random, h, "Doing hero thing", SceneSetup.None, true);
                h.Simulate(random, SimContext.PlayerIsNearby);
            }
        }
        
        /// <summary>
        /// Purchase callback for drinks. It plays the drink sound and has the player drink the
        /// payload, which arrives as null if it is not a Drink because of the as cast. It then
        /// calls ChanceOfEncounter.
        /// </summary>
        public void Drink(object payload)
        {
            MasterAudio.PlaySound("SFX_Drink");
            Game.Instance.player.Drink(payload as Drink);
            ChanceOfEncounter(payload);
        }

        /// <summary>
        /// Purchase callback for food. It plays the eat sound, passes the payload cast as Food to
        /// Game.Instance.Eat, then calls ChanceOfEncounter.
        /// </summary>
        public void Eat(object payload)
        {
            MasterAudio.PlaySound("SFX_Eat");
            Game.Instance.Eat(payload as Food);
            ChanceOfEncounter(payload);
        }

    
        
        public void InnEvent()
        {
            ChanceOfEncounter(null);
        }

        public void Takeout(object payload)
        {
            return;
        }

        /// <summary>
        /// Inns are open from 0 to 24, so instead of sending the player out this only logs an
        /// error.
        /// </summary>
        public override void AskPlayerToLeave()
        {
            DLogger.Error(28, "Inns should always be open, but someone is asking the player to leave.", ProcessTag.Building);
        }

        private void Gamble(object payload)
        {
            Player.Log("Player is gambling at an Inn");
            // Gambling raises the player's Desire ethic by a medium amount before the encounter
            // starts against the current worker and the inn's inventory.
            Game.Instance.player.soul.Affect(Ethic.Desire, SoulEffect.MediumIncrease);
            Game.Instance.RunEncounter(new EncounterGamble(GetCurrentWorker(), inventory));
        }

        private bool CanPerform()
        {
            // Player has a joke in their memory bank
            var playerKnowsAJoke = Game.Instance.player.KnownJokes.Any();

            // It is morning
            var isMorning = Game.Instance.Now.isMorning();

            // Player has not recently been insulted
            var playerRecentlyInsulted = Owner.brain.GetMemoriesOfCharacter(Game.Instance.player)
                .Where(memory => memory.type == MemoryType.Insult).FirstOrDefault() != null;

            // All three checks must hold. Any insult memory of the player in the owner's memories
            // blocks performing.
            return playerKnowsAJoke && isMorning && !playerRecentlyInsulted;

        }

        private void Perform(object payload)
        {
            Player.Log("Player is performing at an Inn");
            Game.Instance.RunEncounter(new EncounterInnPerformance(this));
        }

        public void ChanceOfEncounter(object payload)
        {
        }

        /// <summary>
        /// Each visiting NPC rolls d3 for one intent: 1 eats a random menu recipe's food, 2 drinks
        /// a random menu drink, and 3 records a gambling memory. If the menu is empty or PayGold
        /// fails, the NPC records a sitting memory instead; a roll of 2 with no drinks, for
        /// example, remembers sitting. NPCs pay the plain gold value, not the PriceAdjuster price.
        /// </summary>
        public override void Interact(Character character, int timeavailable)
        {
            // Interact with the visitor
            int intent = utility.d3();
            if (intent == 1)
            {
                if (menuFood.Count > 0)
                {
                    var food = (Food) utility.ChooseOne(menuFood).makes;
                    if (character.inventory.PayGold(food.GetGoldValue(), this))
                    {
                        character.NPCEat(food);
                    }
                    else
                    {
                        character.brain.Remember(MemoryType.Sit, character, "sitting");
                    }
                }
                else
                {
                    character.brain.Remember(MemoryType.Sit, character, "sitting");
                }
            }

            if (intent == 2)
            {
                if (menuDrink.Count > 0)
                {
                    var drink = utility.ChooseOne(menuDrink);
                    if (character.inventory.PayGold(drink.GetGoldValue(), this))
                    {
                        character.Drink(drink);
                        // Only drinking stores the item in the memory. Eating goes through NPCEat
                        // without a memory here.
                        character.brain.Remember(MemoryType.Drink, character, "drinking", null, drink);
                    }
                    else
                    {
                        character.brain.Remember(MemoryType.Sit, character, "sitting");
                    }
                }
                else
                {
                    character.brain.Remember(MemoryType.Sit, character, "sitting");
                }
            }

            if (intent == 3)
            {
                character.brain.Remember(MemoryType.Gamble, character, "gambling");
            }

        }
        

        public override void OnPlayerFirstVisitBuildingInternal()
        {

        }

        /// <summary>
        /// A roll of RandomRange(random, 1, 6) picks the pattern. 1 gives "The &lt;owner&gt;
        /// &lt;noun&gt;", 2 gives "The &lt;number&gt; &lt;plural noun&gt;", 3 or 4 gives
        /// "&lt;noun&gt; and &lt;noun&gt;", and 5 or 6 gives "The &lt;adjective&gt; &lt;noun&gt;".
        /// Any other value leaves the name empty. Words listed more than once take up more entries
        /// in their list.
        /// </summary>
        public override string GenerateName(Random random)
        {
            List<string> adjectives = new List<string>();
            List<string> nouns = new List<string>();
            List<string> numbers = new List<string>();
            List<string> owners = new List<string>();

            owners.Add("Queen's");
            owners.Add("King's");
            owners.Add("Alchemist's");
            owners.Add("Devil's");
            owners.Add("Wizard's");

            numbers.Add("Seven");
            numbers.Add("Nine");
            numbers.Add("Two");
            numbers.Add("Three");
            numbers.Add("Five");

            adjectives.Add("Cross");
            adjectives.Add("Lost");
            adjectives.Add("Silver");
            adjectives.Add("Golden");
            adjectives.Add("Lonely");
            adjectives.Add("Lost");
            adjectives.Add("Royal");
            adjectives.Add("Crooked");
            adjectives.Add("First");
            adjectives.Add("Royal");
            adjectives.Add("Dirty");
            adjectives.Add("Brazen");
            adjectives.Add("Blue");
            adjectives.Add("Broken");
            adjectives.Add("Destitute");
            adjectives.Add("Excited");
            adjectives.Add("Vulgar");
            adjectives.Add("Quiet");
            adjectives.Add("Laughing");
            adjectives.Add("Angelic");
            adjectives.Add("Staggering");
            adjectives.Add("Angry");
            adjectives.Add("Empty");
            adjectives.Add("Weeping");
            adjectives.Add("Bawdy");
            adjectives.Add("Flying");
            

            nouns.Add("Pony");
            nouns.Add("Arrow");
            nouns.Add("Bear");
            nouns.Add("Bull");
            nouns.Add("Shepherd");
            nouns.Add("Buck");
            nouns.Add("Crown");
            nouns.Add("Cup");
            nouns.Add("Hammer");
            nouns.Add("Lion");
            nouns.Add("Dragon");
            nouns.Add("Serpent");
            nouns.Add("Key");
            nouns.Add("Hermit");
            nouns.Add("Arms");
            nouns.Add("Rose");
            nouns.Add("Serpent");
            nouns.Add("Siren");
            nouns.Add("Cyclops");
            nouns.Add("Medusa");
            nouns.Add("Cock");
            nouns.Add("Cat");
            nouns.Add("Serpent");
            nouns.Add("Den");
            nouns.Add("Phoenix");
            nouns.Add("Hydra");
            nouns.Add("Lamb");
            nouns.Add("Fountain");
            nouns.Add("Straggler");
            nouns.Add("Nymph");
            nouns.Add("Wench");
            nouns.Add("Goose");
            nouns.Add("Duck");
            nouns.Add("Hound");
            nouns.Add("Goat");
            nouns.Add("Fox");
            nouns.Add("Cooper");
            nouns.Add("Angel");
            nouns.Add("Dragon");
            nouns.Add("Eagle");
            nouns.Add("Hare");
            nouns.Add("Stag");
            nouns.Add("Priest");
            nouns.Add("Harpy");
            nouns.Add("Fox");
            nouns.Add("Imp");
            nouns.Add("Paladin");
            nouns.Add("Orc");
            nouns.Add("Gargoyle");
            nouns.Add("Vixen");
            nouns.Add("Maiden");
            nouns.Add("Minotaur");
            nouns.Add("Highwayman");
            nouns.Add("Boar");

            string name = "";
            int type = utility.RandomRange(random, 1, 6);
            if (type == 1)
            {
                name = $"The {utility.ChooseOne(random, owners)} {utility.ChooseOne(random, nouns)}";
            }
            if (type == 2)
            { 
                var noun = utility.ChooseOne(random, nouns);
                name = $"The {utility.ChooseOne(random, numbers)} {noun.Pluralize()}";
            }
            if (type == 3 || type == 4)
            {
                // "The " is added only when utility.Random returns 2. The two nouns are drawn
                // independently, so they can match, as in "Fox and Fox".
                string p1 = (utility.Random(random, 2) == 2 ? "The " : "");
                var noun1 = utility.ChooseOne(random, nouns);
                var noun2 = utility.ChooseOne(random, nouns);
                name = $"{p1}{noun1} and {noun2}";
            }
            if (type == 5 || type == 6)
            {
                name = $"The {utility.ChooseOne(random, adjectives)} {utility.ChooseOne(random, nouns)}";
            }

            return name;
        }

        public override bool IsClosed()
        {
            // When the owner fact checks as null, the town's innkeeper fact is removed before the
            // base closed check decides the result.
            if (this.Has<Character>(Facts.owner).AndIs(null))
            {
                town.Remove<JobInnkeeper>(Facts.innkeeper);
                var kw = town.Get<JobInnkeeper>(Facts.innkeeper);
            }

            return base.IsClosed();
        }
        /// <summary>
        /// Returns false while the inn is closed. Otherwise it returns true when a d100 roll is at
        /// or below Constants.chanceIncitingIncidentAtInn; with that constant at 10, rolls of 10 or
        /// less return true.
        /// </summary>
        public override bool CanTriggerIncitingIncident()
        {
            if (IsClosed()) return false;
            if (utility.d100() <= Constants.chanceIncitingIncidentAtInn)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Extends the base dump with one tab-indented line per recipe and one per drink. A recipe
        /// line holds the name, "++" for a signature dish, nourishment, gold value and ingredients.
        /// A drink line holds the name, alcohol and gold value.
        /// </summary>
        public override string Output()
        {
            string output = base.Output();

            output += "\n\tFood Menu";
            foreach (Recipe r in menuFood)
            {
                Food f = (Food) r.makes;
                string foodName = f.GetName();
                if (f.signature)
                {
                    // Signature dishes are marked with "++" in this output only.
                    foodName += "++";
                }
                output += $"\n\t\t{foodName} {f.nourishment} {f.GetGoldValue()}g {r.Ingredients()}";
            }

            output += "\n\tDrink Menu";
            foreach (Drink drink in menuDrink)
            {
                Drink d = drink;
                output += $"\n\t\t{d.GetName()} {d.alcohol} {d.GetGoldValue()}g";
            }

            return output;
        }

        /// <summary>
        /// Save row for an inn. Drinks and quest givers are stored as the row IDs of their own
        /// saved rows, while menuFood holds the Recipe objects themselves.
        /// </summary>
        public class BuildingDataRow : AbstractBuildingDataRow
        {
           
            public List<ulong> menuDrinkIDs = new List<ulong>();
            public List<ulong> questGiversIDs = new List<ulong>();

            public List<Recipe> menuFood = new List<Recipe>();


            public BuildingDataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(BuildingDataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // Builds a fresh Inn and applies base data plus the saved menuFood. The inn's
                // FillReference then fills drinks and quest givers from the saved IDs.
                Inn inn = new Inn();
                SetBaseLocation(inn);
                return inn;
            }

            public override void SetBaseLocationRow(Location location)
            {
                base.SetBaseLocationRow(location);
                var inn = location as Inn;

                // Each drink and quest giver gets its own row through CreateDataRow, which returns
                // the existing ID for an object already saved.
                foreach (var d in inn.menuDrink)
                {
                    menuDrinkIDs.Add(d.CreateDataRow());
                }
                
                foreach (var k in inn.questGivers)
                {
                    questGiversIDs.Add(k.CreateDataRow());
                }

                // Assigns the inn's own list object rather than a copy.
                menuFood = inn.menuFood;


            }

            public override void SetBaseLocation(Location location)
            {
                base.SetBaseLocation(location);
                (location as Inn).menuFood = menuFood;
            }
        }
        /// <summary>
        /// Returns the existing ID if this inn was already saved. Otherwise it calls SaveRow for a
        /// new row before SetBaseLocationRow walks the drinks and quest givers, which each call
        /// their own CreateDataRow.
        /// </summary>
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

            BuildingDataRow row = new BuildingDataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseLocationRow(this);
            
            return row.id;
        }

        /// <summary>
        /// Resolves saved IDs to objects and appends them to menuDrink and questGivers. The as
        /// casts add null entries for any ID whose object is not a Drink or Character.
        /// </summary>
        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);
            var k = row as BuildingDataRow;

            foreach (ulong d in k.menuDrinkIDs)
            {
                menuDrink.Add(GameSaveSystem.GetById(d) as Drink);
            }

            foreach (ulong d in k.questGiversIDs)
            {
                questGivers.Add(GameSaveSystem.GetById(d) as Character);
            }
        }
    }
}
