/*
 * Describes what an artisan commission costs and yields: the tagged input amounts, the output item
 * and its count, the gold per recipe, the hours of work and the difficulty. The GetDescription
 * overloads chain down to one method that scales gold and inputs by a recipe count.
 * GetMenuDescription gives a shorter single-line text without the title or the price.
 */
using System.Collections.Generic;
using Defiance;

namespace Archmage
{
    /// <summary>
    /// The commission recipe is used by the market to request items from artisans.
    /// </summary>
    public class CommissionRecipe
    {
        /// <summary>
        /// The pair's key is the output item; only the key is read in this class.
        /// </summary>
        public KeyValuePair<Item, int> produces;
        
        //******NEEDS*******
        public Dictionary<ItemTag, int> needs = new Dictionary<ItemTag, int>();

        //******HOURS*******
        public float hoursOfWork = 720f;

        //******DIFFICULTY******
        public float difficulty = 5;

        public int goldCostPerRecipe;

        public CommissionRecipe(Dictionary<ItemTag, int> needs, KeyValuePair<Item, int> produces, int goldCostPerRecipe,
        float hoursOfWork, float difficulty)
        {
            // The needs dictionary passed in is stored as-is, so Clone's copy shares the same
            // dictionary instance with the original.
            this.needs = needs;
            this.produces = produces;
            this.goldCostPerRecipe = goldCostPerRecipe;
            this.hoursOfWork = hoursOfWork;
            this.difficulty = difficulty;
        }

        public CommissionRecipe Clone()
        {
            return new CommissionRecipe(needs, produces, goldCostPerRecipe, hoursOfWork, difficulty);
        }

        public string GetDescription()
        {
            // The overloads default to goldCostPerRecipe and a count of 1.
            return GetDescription(goldCostPerRecipe);
        }

        public string GetDescription(int value)
        {
            return GetDescription(value, 1);
        }

        public string GetDescription(int value, int recipeCount)
        {
            var text = Tag.Title(produces.Key.GetName().Capitalize());
            // With value 50 and recipeCount 3, the price shows 150 and a need of Wood 2 shows (6).
            text += $"\nGold Price: {Tag.Gold((value * recipeCount), true)}";
            text += "\nItems Needed:";
            foreach (var need in needs)
            {
                text += $"\n      {need.Key.ToSpacedString().Capitalize()}: ({need.Value * recipeCount})";
            }

            // Days come from a float division and are not scaled by recipeCount, so fractional
            // days can appear.
            text += "\nEstimated Days To Complete: " + (hoursOfWork / WorldDate.hoursPerDay);

            return text;
        }

        public string GetMenuDescription(int recipeCount = 1)
        {
            var returnString = "Items Needed:";
            foreach (var need in needs)
            {
                returnString += $" {need.Key.ToSpacedString().Capitalize()}: ({need.Value * recipeCount})";
            }

            returnString += " Estimated Days To Complete: " + (hoursOfWork / WorldDate.hoursPerDay);

            return returnString;
        }

    }
}
