/*
 * Builds the player's legacy summary. Activities are stored on PlayerLegacy as ids and looked up
 * through LegacyActivityManager. The four scores come from those activities, from the live player
 * in Game.Instance, and from per-room values added up across the player's mage towers.
 * GetLegacyPayload gathers them and passes the base, renown, affluence and power scores to
 * LegacyManager.GetFullLegacyScore for the combined score.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Archmage;
using Archmage.ChunkyMageTower;
using Defiance;
using Random = UnityEngine.Random;

namespace Archmage.Legacy
{
    public static class PlayerLegacyExtensions
    {
        public static void AddLegacyActivity(this PlayerLegacy playerLegacy, string guid, List<int> values, WorldDate time)
        {
            LegacyActivity createLegacyActivity = LegacyActivityManager.CreateLegacyActivity(guid, values, time);
            // Only the id is kept here; the activity object itself is held by
            // LegacyActivityManager.
            playerLegacy.legacyActivityIds.Add(createLegacyActivity.legacyActivityId);
        }

        public static List<LegacyActivity> GetLegacyActivities(this PlayerLegacy playerLegacy)
        {
            List<LegacyActivity> result = new List<LegacyActivity>();
            foreach (int legacyActivityId in playerLegacy.legacyActivityIds)
            {
                LegacyActivity legacyActivityById = LegacyActivityManager.GetLegacyActivityById(legacyActivityId);
                // Ids are looked up in stored order, so the result lists activities in the order
                // they were added.
                result.Add(legacyActivityById);
            }

            return result;
        }

        public static LegacyPayload GetLegacyPayload(this PlayerLegacy playerLegacy)
        {
            // Affluence, renown and power come from the current game player, not from
            // playerLegacy; only the activity list comes from the extended object.
            Player player = Game.Instance.player;
            var legacyActivities = playerLegacy.GetLegacyActivities();
            LegacyPayload legacyPayload = new LegacyPayload();
            legacyPayload.baseLegacyScore = GetBaseLegacyScore(legacyActivities);
            legacyPayload.affluenceScore = GetWealthScore(player);
            legacyPayload.renownScore = GetRenownScore(player);
            legacyPayload.powerScore = GetPowerScore(player);
            legacyPayload.character = player;
            // A new list is built, so the payload holds its own list and not the one returned
            // above.
            legacyPayload.legacyActivities = new List<LegacyActivity>(legacyActivities);
            legacyPayload.legacyScore = LegacyManager.GetFullLegacyScore(legacyPayload.baseLegacyScore, legacyPayload.renownScore, legacyPayload.affluenceScore, legacyPayload.powerScore);
            return legacyPayload;
        }

        private static int GetBaseLegacyScore(List<LegacyActivity> legacyActivities)
        {
            int result = 0;
            foreach (LegacyActivity legacyActivity in legacyActivities)
            {
                result += legacyActivity.GetScore();
            }

            // The base score is the activity scores plus each tower room's "Legacy" value.
            result += GetTowerStatSum("Legacy");
            return result;
        }

        private static int GetRenownScore(Player player)
        {
            return player.GetWorldRenown();
        }

        private static int GetWealthScore(Player player)
        {
            int statIndependentOfTower = (int) player.GetStats().GetTotalStatValue(Stat.Prestige);
            int statOnlyInTower = GetTowerStatSum("Prestige");
            int prestigeScore = statIndependentOfTower + statOnlyInTower;
            int netWorthIndependentOfTower = player.GetNetWorthInGold();
            int netWorthInTowerOnly = GetTowerStatSum("DisplaySlotsNetworth");
            int netWorthScore = netWorthIndependentOfTower + netWorthInTowerOnly;
            // Each part is scaled by its ToPercent weight from Settings, and the sum is cut to an
            // int once. Prestige combines the stat total with the rooms' "Prestige" values; net
            // worth combines gold with the rooms' "DisplaySlotsNetworth" values.
            return (int) (prestigeScore * Settings.prestigeStatPercentage.ToPercent() + netWorthScore * Settings.netWorthPercentage.ToPercent());
        }

        private static int GetPowerScore(Player player)
        {
            int result = 0;
            int totalStatValuesScore = 0;
            Archmage.Stats.StatsManager playerStats = player.GetStats();
            List<Stat> coreStats = Settings.coreStats;
            foreach (Stat stat in coreStats)
            {
                // Raw values of the ten core stats in Settings.coreStats are added together.
                int statValue = (int) playerStats.GetRawStatValue(stat);
                totalStatValuesScore += statValue;
            }

            int totalSpellExpScore = 0;
            List<School> spellSchools = Spell.GetSpellSchools();
            foreach (School spellSchool in spellSchools)
            {
                // All-time experience is added up over every school from Spell.GetSpellSchools.
                int totalSpellExpInSchool = player.statExp.GetAllTime(spellSchool);
                totalSpellExpScore += totalSpellExpInSchool;
            }

            // The two parts are weighted and cut to int separately before adding, so each loses
            // its own fractional part.
            result += (int) (totalStatValuesScore * Settings.totalStatValuesPercentage.ToPercent());
            result += (int) (totalSpellExpScore * Settings.totalSpellExpPercentage.ToPercent());

            return result;
        }

        /// <summary>
        ///  Loops through all towers and rooms to sum the stat values
        /// </summary>
        private static int GetTowerStatSum(string stat)
        {
            // A sum over an empty sequence is 0, so a player with no towers or rooms adds nothing.
            return MageTowers.GetMyTowers()
                .SelectMany(tower => tower.TowerRooms) // Each tower returns a collection of towerRooms
                .Select(room => room.GetInt(stat))
                .Where(x => x >= 0) // Only sum up for towers with the stat set.
                .Sum();
        }
    }
}
