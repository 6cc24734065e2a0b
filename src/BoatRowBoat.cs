/*
 * A Boat variant that charges the player stamina each time OnMove runs, with the save row that
 * stores and rebuilds it.
 */
using Defiance.SaveSystem;

namespace Archmage
{
    public class BoatRowBoat : Boat
    {
        [Design] 
        public float staminaMovementCost => newItemTemplate.GetInstanceValue<float>("staminaMovementCost", ownerContext);

        public override void OnMove()
        {
            // Charges Game.Instance.player; a template cost of 2 takes Stamina from 10 to 8.
            Game.Instance.player.Stamina -= staminaMovementCost;
        }

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this))
                return GameSaveSystem.visitedObjects[this];
            
            DataRow dataRow = new DataRow();

            GameSaveSystem.SaveRow(dataRow, this);
            
            // Through BoatDataRow this also records the current location as a row id.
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
                BoatRowBoat item = new BoatRowBoat();
                SetBaseItem(item);
                return item;
            }
        }
    }
}
