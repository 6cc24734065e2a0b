/*
 * Defines fifteen drink recipes, one class per drink, and each class only fills the inherited
 * Recipe fields in its constructor. All of them share the same settings: the Drink type, a fire
 * facility, difficulty 0, Common rarity and the CraftAlcohol stat. Only the display name and the
 * drink object each one makes are different. A new drink recipe follows the same pattern, and a
 * change to the shared settings has to be repeated in every class.
 */
using Defiance;

namespace Archmage
{
    public class RecipeAle : Recipe
    {
        public RecipeAle()
        {
           
            // The name is a display string written by hand; it is not built from the class name.
            this.name = "Ale";
            // type holds the general Drink category while makes holds the exact product, so every
            // recipe here has the same type value whatever it brews.
            this.type = typeof(Drink);
            this.requiredFacilities = Facilities.Fire;
            // makes holds a single product object, created once when this recipe object is
            // constructed.
            this.makes = new DrinkAle();
            // Difficulty 0 is used by every recipe in this file, so none of them is set harder
            // than another.
            this.difficulty = 0;
            this.rarity = Rarity.Common;
            this.skill = Stat.CraftAlcohol;
        }
    }

    public class RecipeBeer : Recipe
    {
        public RecipeBeer()
        {
            
            this.name = "Beer";
            this.type = typeof(Drink);
            this.requiredFacilities = Facilities.Fire;
            // Beer and Small Beer are separate recipes with separate product types, not one recipe
            // at two strengths.
            this.makes = new DrinkBeer();
            this.difficulty = 0;
            this.rarity = Rarity.Common;
            this.skill = Stat.CraftAlcohol;
        }
    }

    public class RecipeCider : Recipe
    {
        public RecipeCider()
        {
            this.name = "Cider";
            this.type = typeof(Drink);
            this.requiredFacilities = Facilities.Fire;
            this.makes = new DrinkCider();
            this.difficulty = 0;
            this.rarity = Rarity.Common;
            this.skill = Stat.CraftAlcohol;
        }
    }

    public class RecipeCommonWine : Recipe
    {
        public RecipeCommonWine()
        {
            // Display names may contain spaces, as here, while the class and product type names
            // run the words together.
            this.name = "Common Wine";
            this.type = typeof(Drink);
            this.requiredFacilities = Facilities.Fire;
            this.makes = new DrinkCommonWine();
            this.difficulty = 0;
            this.rarity = Rarity.Common;
            this.skill = Stat.CraftAlcohol;
        }
    }

    public class RecipeFeyKiss : Recipe
    {
        public RecipeFeyKiss()
        {
            this.name = "Fey Kiss";
            this.type = typeof(Drink);
            this.requiredFacilities = Facilities.Fire;
            this.makes = new DrinkFeyKiss();
            this.difficulty = 0;
            this.rarity = Rarity.Common;
            this.skill = Stat.CraftAlcohol;
        }
    }

    public class RecipeFineWine : Recipe
    {
        public RecipeFineWine()
        {
            this.name = "Fine Wine";
            this.type = typeof(Drink);
            this.requiredFacilities = Facilities.Fire;
            this.makes = new DrinkFineWine();
            this.difficulty = 0;
            this.rarity = Rarity.Common;
            this.skill = Stat.CraftAlcohol;
        }
    }

    public class RecipeGoldenAle : Recipe
    {
        public RecipeGoldenAle()
        {
            this.name = "Golden Ale";
            this.type = typeof(Drink);
            this.requiredFacilities = Facilities.Fire;
            this.makes = new DrinkGoldenAle();
            this.difficulty = 0;
            this.rarity = Rarity.Common;
            this.skill = Stat.CraftAlcohol;
        }
    }

    public class RecipeJijijack : Recipe
    {
        public RecipeJijijack()
        {
            // The display name keeps a hyphen that the class name and the DrinkJijijack product
            // name drop, so the name and the type names do not match letter for letter.
            this.name = "Jiji-jack";
            this.type = typeof(Drink);
            this.requiredFacilities = Facilities.Fire;
            this.makes = new DrinkJijijack();
            this.difficulty = 0;
            this.rarity = Rarity.Common;
            this.skill = Stat.CraftAlcohol;
        }
    }

    public class RecipeKassianWhiskey : Recipe
    {
        public RecipeKassianWhiskey()
        {
            this.name = "Kassian Whiskey";
            this.type = typeof(Drink);
            this.requiredFacilities = Facilities.Fire;
            this.makes = new DrinkKassianWhiskey();
            this.difficulty = 0;
            this.rarity = Rarity.Common;
            this.skill = Stat.CraftAlcohol;
        }
    }

    public class RecipeLongbeardLager : Recipe
    {
        public RecipeLongbeardLager()
        {
            // As with every recipe here, the rarity and difficulty give no sign of how unusual the
            // drink is; only the name sets it apart.
            this.name = "Longbeard Lager";
            this.type = typeof(Drink);
            this.requiredFacilities = Facilities.Fire;
            this.makes = new DrinkLongbeardLager();
            this.difficulty = 0;
            this.rarity = Rarity.Common;
            this.skill = Stat.CraftAlcohol;
        }
    }

    public class RecipeMead : Recipe
    {
        public RecipeMead()
        {
            this.name = "Mead";
            this.type = typeof(Drink);
            this.requiredFacilities = Facilities.Fire;
            this.makes = new DrinkMead();
            this.difficulty = 0;
            this.rarity = Rarity.Common;
            this.skill = Stat.CraftAlcohol;
        }
    }

    public class RecipeMinotaursMane : Recipe
    {
        public RecipeMinotaursMane()
        {
            // The apostrophe appears only in the display name; the class and product type names
            // leave it out.
            this.name = "Minotaur's Mane";
            this.type = typeof(Drink);
            this.requiredFacilities = Facilities.Fire;
            this.makes = new DrinkMinotaursMane();
            this.difficulty = 0;
            this.rarity = Rarity.Common;
            this.skill = Stat.CraftAlcohol;
        }
    }

    public class RecipeSmallBeer : Recipe
    {
        public RecipeSmallBeer()
        {
            this.name = "Small Beer";
            this.type = typeof(Drink);
            this.requiredFacilities = Facilities.Fire;
            this.makes = new DrinkSmallBeer();
            this.difficulty = 0;
            this.rarity = Rarity.Common;
            this.skill = Stat.CraftAlcohol;
        }
    }

    public class RecipeSpicedWine : Recipe
    {
        public RecipeSpicedWine()
        {
            // DrinkSpicedWine is filed under the Wine category and reports its own legacy stat id.
            this.name = "Spiced Wine";
            this.type = typeof(Drink);
            this.requiredFacilities = Facilities.Fire;
            this.makes = new DrinkSpicedWine();
            this.difficulty = 0;
            this.rarity = Rarity.Common;
            this.skill = Stat.CraftAlcohol;
        }
    }

    public class RecipeTrollBloodwine : Recipe
    {
        public RecipeTrollBloodwine()
        {
            // DrinkTrollBloodwine is filed under the Spirit category, not Wine, and it does not
            // override GetLegacyStatId the way DrinkSpicedWine does.
            this.name = "Troll Bloodwine";
            this.type = typeof(Drink);
            this.requiredFacilities = Facilities.Fire;
            this.makes = new DrinkTrollBloodwine();
            this.difficulty = 0;
            this.rarity = Rarity.Common;
            this.skill = Stat.CraftAlcohol;
        }
    }
}
