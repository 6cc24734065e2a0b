/*
 * A fixed-stat ration item: the constructor sets its stats and text and adds ItemTag.Gear, and the
 * save hooks write it as a row and rebuild it through that same constructor.
 */
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class UnpleasentRations : Food
    {
        public UnpleasentRations()
        {
            baseFoodstuffs = 1;
            baseValue = 40;
            nourishment = 20;
            wellbeing = -4;
            icon = "rationsUnpleasant";
            id = "ITEMUNPLEASENTRATIONS";
            name = "Unpleasant Trail Rations";
            flavorText =
                "Made in a dirty kitchen, from questionable ingredients, by a person of more questionable skill. Travels well; tastes terrible.";
            // Adds to tags rather than replacing them, so any tags already present stay.
            tags.Add(ItemTag.Gear);
        }
        
        /// <summary>
        /// Shares the "TrailRations" design-data name with TrailRations and SackOfFineRations.
        /// </summary>
        protected override string GetDesignDataName()
        {
            return "TrailRations";
        }
        
        public override ulong CreateDataRow()
        {
            // Returns the id already recorded for this object, so it is not written twice.
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
            {
                return GameSaveSystem.visitedObjects[this];
            }
            
            DataRow row = new DataRow();
            
            GameSaveSystem.SaveRow(row, this);
            
            row.SetBaseItemRow(this);
            
            return row.id;
        }
        
        public class DataRow : FoodDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // Running the constructor adds Gear again and resets the fixed stats before
                // SetBaseItem applies the row.
                var food = new UnpleasentRations();
                
                SetBaseItem(food);
 
                return food;
            }
        }
    }
}
