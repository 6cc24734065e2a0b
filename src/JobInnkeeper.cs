/*
 * Runs an innkeeper who stocks the food and drink menus of an Inn workplace. SourceSupplies is the
 * public refresh. It rebuilds both menus from the keeper's skill tier through the Temp generators,
 * sets haveWhatINeed, swaps Food-object buff sources for display names and records a memory.
 * GenerateFoodMenu and GenerateDrinkMenu take a different path: they prune what the inventory and
 * town cannot supply, buy ingredients from the town merchant and fall back to small beer. Each
 * menu method casts workplace to Inn with as, so a workplace that is not an Inn yields null and
 * throws on the first menu access.
 */
using Defiance;
using System.Collections.Generic;
using System.Linq;

namespace Archmage
{
    public class JobInnkeeper : Job
    {
        public JobInnkeeper() : base("Innkeeper") { }

        /// <summary>
        /// Appends every recipe, and one drink of each DrinkType, to the current menus without
        /// clearing them, so a second call lists everything twice.
        /// </summary>
        public void GetAllSupplies()
        {
            Inn inn = this.workplace as Inn;
            List<Recipe> recipes = Food.AllRecipes();

            // The loop ends only because Take removes the recipe it returns.
            while (recipes.Count > 0)
            {
                Recipe recipe = recipes.Take();
                Food food = (Food)recipe.makes;

                inn.menuFood.Add(recipe);
            }

            foreach (Drink.DrinkType type in System.Enum.GetValues(typeof(Drink.DrinkType)))
            {
                Drink drink = Drink.Create(type);

                inn.menuDrink.Add(drink);
            }
        }

        /// <summary>
        /// For each listed Food product whose buff source is itself a Food object, replaces that
        /// source with the food's DisplayName string. Products that are not Food, and buffs with no
        /// source or a different kind of source, are left alone.
        /// </summary>
        void FixRecipeFoodBuffSourceCircularReferences()
        {
            foreach (Recipe recipe in (this.workplace as Inn).menuFood)
            {
                Food foodMade = recipe.makes as Food;
                if (foodMade != null)
                {
                    if (foodMade.buff != null && foodMade.buff.source is Food)
                    {
                        foodMade.buff.source = foodMade.DisplayName;
                    }
                }
            }
        }

        public void SourceSupplies(Inventory inventory)
        {
            TempGenerateFoodMenu(inventory);
            TempGenerateDrinkMenu(inventory);

            haveWhatINeed = true;
            // Runs after the food menu is rebuilt, so it covers the newly chosen recipes,
            // signatures included.
            FixRecipeFoodBuffSourceCircularReferences();

            Character character = this.Character;
            // The memory is optional: a job with no character, or a character without a brain,
            // still gets a refreshed menu.
            if (character != null && character.brain != null)
            {
                character.brain.Remember(MemoryType.Job, character, "Refreshed the menu.");
            }
        }

        void GenerateDrinkMenu(Inventory inventory)
        {
            bool isAChange = false;

            Inn inn = this.workplace as Inn;
            // Small beer is removed up front so the fallback is decided afresh on each call.
            inn.menuDrink.RemoveAll((drink) => drink is DrinkSmallBeer);

            // remove any drinks we can no longer source
            for (int i = inn.menuDrink.Count - 1; i >= 0; i--)
            {
                Drink drink = inn.menuDrink[i];
                if (!this.workplace.town.SourceIsAccessible(drink.sourceCategory))
                {
                    inn.menuDrink.RemoveAt(i);
                }
            }

            // Uses |= so every category is tried even after one succeeds. Because an
            // already-listed category also returns true, isAChange means at least one category is
            // covered.
            isAChange |= SourceAndAddProductCategoryToMenu(ItemTag.Ale, inventory);
            isAChange |= SourceAndAddProductCategoryToMenu(ItemTag.Spirit, inventory);
            isAChange |= SourceAndAddProductCategoryToMenu(ItemTag.Wine, inventory);

            // If none of the other drink sources were available default to substandard drink
            if (isAChange == false)
            {
                // Instantiates the drink type a BottleSmallBeer contains and stamps it with the
                // inn's name and the keeper's name, so this path needs a non-null Character.
                Drink drink = (Drink)System.Activator.CreateInstance(new BottleSmallBeer().contains);
                drink.origin = this.workplace.name;
                drink.creator = this.Character.name;

                inn.menuDrink.Add(drink);
            }
        }

        /// <summary>
        /// Returns true at once if a drink of this category is already listed. Otherwise it pools
        /// merchant items and the keeper's own items, instantiates the contains type of one chosen
        /// item, copies its origin and creator, and returns true. With nothing to choose it logs
        /// and returns false.
        /// </summary>
        bool SourceAndAddProductCategoryToMenu(ItemTag tag, Inventory inventory)
        {
            Inn inn = this.workplace as Inn;

            if (inn.menuDrink.Any(x => x.sourceCategory == tag))
            {
                // already have a valid option, don't need to do anything
                return true;
            }

            List<Item> options = new();

            if (inn.town.Merchant.IsSomethingAvailable(tag, 1))
            {
                // Only items with a non-null contains are kept, because the chosen item's contains
                // type goes to Activator.CreateInstance.
                options = inn.town.Merchant.inventory.GetItemsWithTag(tag, false).Where(item => item.contains != null).ToList();
            }

            // we must have stuff in the inventory/after buying stuff we must have stuff in the inventory
            List<Item> items = inventory.GetItemsWithTag(tag, false);
            // When the keeper holds nothing of this tag, items come from the inn's own source and
            // are put into the inventory before being offered.
            if (items.None())
            {
                // buy stuff from source if you don't have any in your inventory
                items = inn.GetItemsFromSource(tag);
                inventory.Add(items);
            }

            options.AddRange(items);

            if (options.Count > 0)
            {
                Item choice = options.ChooseOne();
                Drink drink = (Drink)System.Activator.CreateInstance(choice.contains);
                drink.origin = choice.origin;
                drink.creator = choice.creator;

                inn.menuDrink.Add(drink);
                return true;
            }
            else
            {
                DLogger.Log("Inn tried to source " + tag.ToSpacedString() + ", but no options were found.",
                            ProcessTag.Unexpected);
                return false;
            }
        }

        /// <summary>
        /// Generates a food menu
        /// </summary>
        void TempGenerateFoodMenu(Inventory inventory)
        {
            // Clears the menu and refills it from the skill tier, then orders it by gold value,
            // cheapest first. Each tier adds one regular recipe, and from tier 2 a signature one
            // grade higher. Tier 3, for example, gives an average recipe plus a good signature.
            // Tiers 4 and 5 are the same, and a tier outside 1 to 5 leaves the menu empty.
            Inn inn = this.workplace as Inn;
            inn.menuFood.Clear();

            int skillTier = this.GetCurrentSkillTierLevel();
            List<Recipe> recipes = new();
            List<Recipe> signatures = new();

            switch (skillTier)
            {
                case 1:
                    {
                        recipes.Add(Food.BasicRecipes().ChooseOne());
                    }
                    break;
                case 2:
                    {
                        recipes.Add(Food.BasicRecipes().ChooseOne());
                        signatures.Add(Food.AverageRecipes().ChooseOne());
                    }
                    break;
                case 3:
                    {
                        recipes.Add(Food.AverageRecipes().ChooseOne());
                        signatures.Add(Food.GoodRecipes().ChooseOne());
                    }
                    break;
                case 4:
                    {
                        recipes.Add(Food.GoodRecipes().ChooseOne());
                        signatures.Add(Food.GreatRecipes().ChooseOne());
                    }
                    break;
                case 5:
                    {
                        recipes.Add(Food.GoodRecipes().ChooseOne());
                        signatures.Add(Food.GreatRecipes().ChooseOne());
                    }
                    break;
            }

            // recipes
            foreach (Recipe recipe in recipes)
            {
                inn.menuFood.Add(recipe);
            }

            // signature
            foreach (Recipe recipe in signatures)
            {
                Food foodSignature = recipe.makes as Food;
                // The cast assumes every signature recipe makes a Food; its product is marked
                // before the recipe is listed.
                foodSignature.MakeSignature();
                inn.menuFood.Add(recipe);
            }

            // sort by expense
            inn.menuFood.Sort((r1, r2) => r1.makes.GetGoldValue().CompareTo(r2.makes.GetGoldValue()));
        }

        /// <summary>
        /// Generates a drink menu
        /// </summary>
        void TempGenerateDrinkMenu(Inventory inventory)
        {
            // Clears the drink menu and refills it: Ale always, Common Wine from tier 3 and
            // Jijijack from tier 4. Tier 2 lists one drink, and tier 4 or 5 lists three.
            Inn inn = this.workplace as Inn;
            inn.menuDrink.Clear();

            int skillTier = this.GetCurrentSkillTierLevel();

            inn.menuDrink.Add(new DrinkAle());

            if (skillTier >= 3)
            {
                inn.menuDrink.Add(new DrinkCommonWine());
            }

            if (skillTier >= 4)
            {
                inn.menuDrink.Add(new DrinkJijijack());
            }
        }

        /// <summary>
        /// Generates a menu and sources ingredients not currently in the inventory
        /// </summary>
        void GenerateFoodMenu(Inventory inventory)
        {
            // If the menu already has recipes, this only drops those whose ingredients neither the
            // keeper's inventory nor the merchant's stock can cover, then returns. Picking new
            // recipes and buying ingredients happen only when the menu starts empty.
            Inn inn = this.workplace as Inn;

            if (inn.menuFood.Any())
            {
                inn.menuFood.RemoveAll(x => !x.HasIngredients(inventory, this.workplace.town.Merchant.inventory));
                return;
            }

            int numberOfFoodOptions = 3;
            if (inn.menuFood.Count >= numberOfFoodOptions)
            {
                return;
            }

            // All Recipes exclude those already in the inn's menu or that
            // cannot be made from merchant inventory.
            var allRecipes = Food.AllRecipes();
            allRecipes.RemoveAll(x => inn.menuFood.Contains(x));
            allRecipes.RemoveAll(x => !x.HasIngredients(inventory, this.workplace.town.Merchant.inventory));

            // The target of three is reduced by what is listed and capped by what is makeable;
            // with only two makeable recipes, two are added.
            numberOfFoodOptions -= inn.menuFood.Count;
            if (numberOfFoodOptions > allRecipes.Count)
            {
                numberOfFoodOptions = allRecipes.Count;
            }

            {
                for (int i = 0; i < numberOfFoodOptions; i++)
                {
                    Recipe recipe = allRecipes.Take();
                    Food food = (Food)recipe.makes;

                    inn.menuFood.Add(recipe);
                }
            }

            // A signature is added only if no listed food already is one, and the cast assumes
            // every listed recipe makes a Food.
            bool noPriorSignature = inn.menuFood.None(recipe => (recipe.makes as Food).signature);
            if (inn.menuFood.Count > 0 && noPriorSignature)
            {
                Recipe recipe = inn.menuFood.ChooseOne();
                Food food = recipe.makes as Food;
                food.MakeSignature();
                inn.menuFood.Sort((r1, r2) => r1.makes.GetGoldValue().CompareTo(r2.makes.GetGoldValue()));
            }

            // Resource More Ingredients
            // Inn keepers have some invisible inventory that they keep stocked with
            // what they need to make food they have listed...
            foreach (Recipe recipe in inn.menuFood)
            {
                // requiredIngredients maps an item type to a quantity. Each ingredient missing
                // from the inventory is bought from the town merchant: fish by tag, anything else
                // by passing a fresh instance of the key type.
                foreach (var kvp in recipe.requiredIngredients)
                {
                    if (!recipe.HasIngredient(kvp, inventory))
                    {
                        Character innkeeper = this.Character;
                        Character merchant = inn.town.Merchant.Character;

                        // from the merchant
                        if (kvp.Key == typeof(Fish))
                        {
                            inn.town.Merchant.Buy(ItemTag.Fish, inventory, kvp.Value);
                        }
                        else
                        {
                            Item item = (Item)System.Activator.CreateInstance(kvp.Key);
                            inn.town.Merchant.Buy(item, inventory, kvp.Value);
                        }
                    }
                }
            }

            foreach (Recipe recipe in inn.menuFood)
            {
                Character innkeeper = this.Character;
                // Requires Character and its brain to be non-null, unlike SourceSupplies.
                innkeeper.brain.Remember(MemoryType.Personal, innkeeper, "Cooked up " + recipe.name, null, null, 0);
            }
        }

        /// <summary>
        /// Returns a phrase picked by ChooseOne. When firstPerson is true it is prefixed with "is
        /// ", as in "is cleaning glasses".
        /// </summary>
        public override string GetWorkActivity(bool firstPerson = true)
        {
            List<string> options = new List<string>();
            options.Add("madly cooking");
            options.Add("dashing between tables");
            options.Add("cleaning glasses");
            options.Add("wiping dishes");
            options.Add("replacing a keg");
            options.Add("counting coins");
            options.Add("waiting to meet someone");

            string ret = "";
            if (firstPerson)
                ret += "is ";

            return ret + options.ChooseOne();
        }

        public override string GetJobPerkTooltip(int value) { return value + "% to wellbeing gains from Inn services"; }

        /// <summary>
        /// An empty food menu is reported first, then an empty drink menu. Otherwise one of three
        /// greetings is picked, and each food greeting picks its own dish.
        /// </summary>
        public string OldGetOpener()
        {
            Inn inn = this.workplace as Inn;

            List<string> options = new List<string>();
            if (inn.menuFood.Count == 0)
            {
                return "Sit anywhere you like, but we aren't serving food today.";
            }

            if (inn.menuDrink.Count == 0)
            {
                return ("I'm sorry, but we don't have any drinks to serve today.");
            }

            if (inn.menuFood.Count > 0)
            {
                options.Add(string.Format("Welcome, welcome! The {0} is excellent today!", inn.menuFood.ChooseOne().name));
                options.Add(string.Format("Good to see you! Have you tried the {0}?", inn.menuFood.ChooseOne().name));
            }
            else
            {
                options.Add("We aren't serving food today.");
            }

            if (inn.menuDrink.Count > 0)
            {
                options.Add(string.Format("Take a load off friend! How about a nice glass of {0} to start?", inn.menuDrink.ChooseOne().GetName()));
            }

            return options.ChooseOne();
        }

        protected override List<WeaponType> GetWeaponTypes() { return new List<WeaponType>() { WeaponType.Sword1H, WeaponType.Crossbow }; }

        /// <summary>
        /// A job already visited in this save returns its recorded id, so it gets one row. The row
        /// carries only what SetBaseJobRow writes; the inn's menus are not written here.
        /// </summary>
        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];

            var row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseJobRow(this);

            return row.id;
        }

        /// <summary>
        /// Each row takes a fresh id, and rowType stores the nested type's name,
        /// "Archmage.JobInnkeeper+DataRow".
        /// </summary>
        public class DataRow : JobDataRow
        {
            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }

            public override Defiance.SaveSystem.ISaveable Extract()
            {
                JobInnkeeper job = new JobInnkeeper();
                SetBaseJob(job);
                return job;
            }
        }

    }

}
