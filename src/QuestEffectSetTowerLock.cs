/*
 * Locks or unlocks the mage tower at a location held in a quest variable, setting the tower's
 * isLocked flag to the value given at construction.
 */
using Archmage.ChunkyMageTower;
using Defiance;


namespace Archmage
{
    public class QuestEffectSetTowerLock : QuestEffect
    {
        string locationVariableName;
        bool towerLockSetting;



        public QuestEffectSetTowerLock(string locationVariableName, bool towerLockSetting)
        {
            this.locationVariableName = locationVariableName;
            this.towerLockSetting = towerLockSetting;
        }

        public override void Execute(Quest quest)
        {
            Location rootLocation = quest.GetVariable<Location>(locationVariableName);
            // A missing location is logged as an error and the effect returns, so no tower is
            // looked up or changed.
            if (rootLocation == null)
            {
                DLogger.Error($"Failed to find a tower location for the quest variable {locationVariableName}");
                return;
            }

            // The tower is found by passing the root location to the MageTowers registry.
            MageTower tower = MageTowers.GetMageTower(rootLocation);
            tower.isLocked = towerLockSetting;
        }
    }
}
