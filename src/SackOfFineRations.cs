/*
 * A food item with fixed stats and text set in its constructor, plus save hooks. CreateDataRow
 * reuses an id already stored for the object or writes a new DataRow, and DataRow.Extract rebuilds
 * the item from such a row.
 */
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class SackOfFineRations : Food
    {
        public SackOfFineRations()
        {
            baseFoodstuffs = 10;
            baseValue = 1000;
            nourishment = 30;
            wellbeing = 4;
            breakChance = 10;
            icon = "rationsFine";
            id = "ITEMSACKOFFINERATIONS";
            name = "Sack Of Fine Rations which magically refills itself. Until it doesn't.";
            flavorText =
                "Salted meat, dried fruit, grains, and cheese. Travels well; tastes good.";
        }
        
        /// <summary>
        /// Reports the same design-data name as TrailRations and UnpleasentRations rather than one
        /// of its own.
        /// </summary>
        protected override string GetDesignDataName()
        {
            return "TrailRations";
        }
        
        public override ulong CreateDataRow()
        {
            // An object already in visitedObjects gets its stored id back, so reaching it again
            // produces no new row.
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
                // Stores the nested type's full name, Archmage.SackOfFineRations+DataRow, which
                // tells it apart from the other DataRow classes with the same simple name.
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                // The constructor supplies the fixed stats, and SetBaseItem then applies the row's
                // base-item data on top.
                var food = new SackOfFineRations();
                
                SetBaseItem(food);
 
                return food;
            }
        }
    }
}
