/*
 * Holds the summary written to a save's info file, filled from the running game by SetHeaderInfo
 * and read back by the save system when listing or loading saves. Dates are kept as raw minute and
 * tick counts, so they serialize as plain numbers and are rebuilt into WorldDate and DateTime
 * values on request.
 */
using System;
using Archmage.Legacy;
using Newtonsoft.Json;
using UnityEngine;

namespace  Archmage
{
    public class GameSaveHeader
    {
        public string name { get; set; }
        public string fileName { get; set; }

        public int version { get; set; }

        public string buildVersion { get; set; }

        public string worldInfo { get; set; }

        public string worldSeed { get; set; }

        public string playerName { get; set; }

        public ulong playerBirthDateInMinutes { get; set; }
        public ulong gameWorldDateInMinutes { get; set; }

        public long saveTimeInTicks { get; set; }

        public int playerGold { get; set; }

        public int legacy { get; set; }
        public int renown { get; set; }
        public int power { get; set; }
        public int wealth { get; set; }

        public GameDifficultySettings gameSettings { get; set; }

        public void SetHeaderInfo(Game game, GameDifficultySettings gameSettings, string folderName = "Archmage")
        {
            // Holds the folder name; LoadHeader overwrites it with the folder it actually read
            // from.
            fileName = folderName;
            version = Constants.SaveFileVersion;
            buildVersion = Constants.Version;
            // Stores local wall-clock ticks; GetSaveDateTime rebuilds them as a DateTime of
            // unspecified kind.
            saveTimeInTicks = DateTime.Now.Ticks;

            // -- World Information
            name = game.world.name;
            worldInfo = game.world.GetWorldInfoString();
            worldSeed = game.world.seed;
            gameWorldDateInMinutes = game.Now.pureMinutes;

            // -- Player Information
            if (game.player != null)
            {
                // Reached only when a player exists; otherwise the name, birth date, gold and the
                // four scores keep their defaults of null or zero.
                playerBirthDateInMinutes = game.player.BirthDate.pureMinutes;
                playerName = game.player.FullName;
                playerGold = game.player.inventory.Gold;
                var legacyPayload = LegacyManager.GetPlayerLegacy().GetLegacyPayload();
                legacy = legacyPayload.legacyScore;
                renown = legacyPayload.renownScore;
                power = legacyPayload.powerScore;
                wealth = legacyPayload.affluenceScore;
            }
            
            // -- Game Settings
            this.gameSettings = gameSettings;
        }

        public DateTime GetSaveDateTime()
        {
            return new DateTime(saveTimeInTicks);
        }

        public WorldDate GetGameWorldDate()
        {
            return new WorldDate () { pureMinutes = gameWorldDateInMinutes };
        }
        
        public WorldDate GetPlayerBirthDate()
        {
            return new WorldDate () { pureMinutes = playerBirthDateInMinutes };
        }

        public int GetPlayerAge()
        {
            // Compares calendar years only, e.g. born in year 100 and now in year 120 gives 20
            // even if the birthday has not yet come that year.
            return GetGameWorldDate().Year - GetPlayerBirthDate().Year;
        }
    }
}
