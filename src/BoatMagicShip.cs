/*
 * A Boat variant named Magic Ship with its own placement text and an Arcane-styled description,
 * plus the save row that stores and rebuilds it.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public class BoatMagicShip : Boat
    {
        public BoatMagicShip()
        {
            name = "Magic Ship";
            successfulPlacementText = $"You place the magical vessel in the water, and it grows into a large ship.";
        }

        protected override string SpecialDescription()
        {
            // Boat.SpecialMenuDescription falls back to this, so the Arcane line shows in both the
            // full and the brief description.
            return Tag.SchoolOpen(School.Arcane) + "This is no ordinary boat." + Tag.SchoolClose(School.Arcane);
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            
            DataRow dataRow = new DataRow();

            GameSaveSystem.SaveRow(dataRow, this);
            
            // Resolves to BoatDataRow's override, which also writes the current location's id.
            dataRow.SetBaseItemRow(this);
            
            return dataRow.id;
        }
                
        public class DataRow : BoatDataRow
        {
            public DataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                BoatMagicShip item = new BoatMagicShip();
                SetBaseItem(item);
                return item;
            }
        }
    }
}
