/*
 * Trail rations come in three qualities, Simple 10, Good 20 and Fine 40. The constructor sets the
 * numeric stats for the chosen quality, and Initialize sets the icon, id, name and flavor text for
 * it. Saving goes through visitedObjects or a new DataRow. Extract rebuilds the item with the
 * default constructor, then SetBaseItem, then a second Initialize.
 */
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class TrailRations : Food
    {
        public const int Simple = 10;
        public const int Good = 20;
        public const int Fine = 40;
        
        /// <summary>
        /// Defaults to Simple, the state Extract starts from before the saved data is applied.
        /// </summary>
        public TrailRations() : this(Simple)
        {
        }
        
        /// <summary>
        /// Any quality other than the three constants logs error 561 and leaves baseFoodstuffs,
        /// baseValue, nourishment and wellbeing unassigned here, but createdDate and Initialize
        /// still run. Example: 20 gives 3 foodstuffs, value 50, nourishment 60 and wellbeing -2.
        /// </summary>
        public TrailRations(int _quality)
        {
            quality = _quality;
            
            if (quality == Simple)
            {
                baseFoodstuffs = 2;
                baseValue = 35;
                nourishment = 50;
                wellbeing = -3;
            }
            else if (quality == Good)
            {
                baseFoodstuffs = 3;
                baseValue = 50;
                nourishment = 60;
                wellbeing = -2;
            }
            else if (quality == Fine)
            {
                baseValue = 100;
                baseFoodstuffs = 4;
                nourishment = 70;
                wellbeing = -1;
            }
            else
            {
                DLogger.Error(561,        string.Format("TrailRations of quality type {0} aren't supported.", quality), ProcessTag.Items);
            }
            
            // Stamps the item with the current game time at construction, which also happens
            // during Extract.
            createdDate = Game.Instance.Now;
            
            Initialize();
        }

        /// <summary>
        /// Sets only the display fields; the numeric stats come from the constructor alone. An
        /// unknown quality logs error 562 and leaves the display fields unchanged.
        /// </summary>
        public void Initialize()
        {
            if (quality == Simple)
            {
                icon = "trailrationspoor";
                id = "ITEMTRAILRATIONSIMPLE";
                name = "Trail Rations Simple";
                flavorText =
                    "A special assortment of grains. Add water and stir. Travels well; tastes terrible.";
            }
            else if (quality == Good)
            {
                icon = "trailrationsgood";
                id = "ITEMTRAILRATIONGOOD";
                name = "Trail Rations Good";
                flavorText = "Dense bread and sliver of cheese. Travels well; tastes less-terrible.";
            }
            else if (quality == Fine)
            {
                icon = "trailrationsfine";
                id = "ITEMTRAILRATIONFINE";
                name = "Trail Rations Fine";
                flavorText = "Salted meat, dried fruit, grains, and cheese. Travels well; tastes not terrible.";
            }
            else
            {
                DLogger.Error(562,        string.Format("TrailRations of quality type {0} aren't supported.", quality), ProcessTag.Items);
            }
        }
        
        public override ulong CreateDataRow()
        {
            // Returns the id already recorded for this object instead of writing a second row.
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
                // The full name here is Archmage.TrailRations+DataRow.
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                var trailrations = new TrailRations();
                
                SetBaseItem(trailrations);
                
                // Runs again after SetBaseItem, so the icon, id, name and flavor text follow the
                // item's quality at that point rather than the Simple values set by the
                // constructor.
                trailrations.Initialize();

                return trailrations;
            }

        }
    }
}
