/*
 * Creates a new mage tower at a location held in a quest variable and registers it in several
 * places: the MageTowers registry, a new tower inventory for the player, a wizard-tower
 * decoration, and the location's hasMageTower flag.
 */
using Archmage.ChunkyMageTower;

namespace Archmage
{
    public class QuestEffectSpawnTower : QuestEffect
    {
        string locationVariableName;


        public QuestEffectSpawnTower(string locationVariableName)
        {
            this.locationVariableName = locationVariableName;
        }

        public override void Execute(Quest quest)
        {
            Location rootLocation = quest.GetVariable<Location>(locationVariableName);
            SpawnTower(rootLocation);
        }

        public void SpawnTower(Location rootLocation)
        {
            var mageTower = new MageTower();
            // GetFreeRoom is called with "RoomEmpty" at 0, 0 on the fresh tower before it is
            // positioned, and its return value is discarded.
            mageTower.GetFreeRoom("RoomEmpty", 0, 0);
            mageTower.X = rootLocation.x;
            mageTower.Y = rootLocation.y;
            MageTowers.Add(mageTower);

            Game.Instance.player.towerInventories.Add(new TowerInventory(mageTower));

            rootLocation.CreateDecoration(Defiance.utility.random, HexMapLayer.AboveDecorations, LocationDecorationTag.WizardTower);
            rootLocation.hasMageTower = true;
            // The hex map update is queued last, after the decoration and flag above are set.
            HUDController.QueueUpdates(UIUpdate.HexMap);
        }
    }
}
