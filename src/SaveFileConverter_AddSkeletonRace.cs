/*
 * Adds a skeleton race object to the save and assigns a fifth of the eligible lairs to it. Convert
 * stores the new race row under a fresh id and records that id in the world's monsterRacesIDs
 * under key "16". It then filters lair rows by their flags and by hex distance from the player's
 * current location, and points the chosen lairs at the new row.
 */
using System.Collections.Generic;
using System.Linq;
using Defiance;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Archmage
{
    public class SaveFileConverter_AddSkeletonRace : SaveFileVersionConverter
    {
        public SaveFileConverter_AddSkeletonRace()
        {
            nextConverter = null;
        }

        protected override Dictionary<ulong, JObject> Convert(Dictionary<ulong, JObject> objectData, string folderPath)
        {
            // The id is taken before the new row is stored. That same id is written into the world
            // table and into each chosen lair's raceID.
            var nextId = GetNextSaveId(objectData);
            var raceID = "16";
            objectData[nextId] = new JObject
            {
                {"$type", "Archmage.RaceSkeleton+DataRow, Archmage.Core"},
                {"populationMultiplier", 1f}
            };
            var world = GetInstanceOfType(objectData, "Archmage.World+DataRow, Archmage.Core");
            world["monsterRacesIDs"][raceID] = nextId;

            var player = GetPlayer(objectData);
            (int x, int y) playerPosition = player == null ? (-1, -1) : GetPlayerLocation(objectData, player);
            List<JObject> availableLairs = GetInstancesOfType(objectData, "Archmage.Lair+LairDataRow, Archmage.Core")
                .Where(lair =>
                {
                    // Only the presence of these keys matters, not their values. A lair that has
                    // patrolIds, known or tracksHaveBeenIdentified in any form is excluded.
                    if (lair.ContainsKey("patrolIds"))
                        return false;
                    if (lair.ContainsKey("known"))
                        return false;
                    if (lair.ContainsKey("tracksHaveBeenIdentified"))
                        return false;
                    if (player != null)
                    {
                        var lairPosition = GetPosition(lair);
                        var distance = ComputeDistance(lairPosition, playerPosition);
                        // Lairs at distance 20 or less are excluded, so the boundary value 20 is
                        // excluded too.
                        if (distance <= 20)
                            return false;
                    }

                    return true;
                })
                .ToList();
            // Integer division rounds down: 14 eligible lairs give 2, and fewer than 5 give 0,
            // which leaves every lair unchanged.
            var lairsToAssign = availableLairs.Count / 5;
            foreach (var lair in availableLairs.ChooseMultiple(lairsToAssign))
            {
                lair["raceID"] = nextId;
            }

            return base.Convert(objectData, folderPath);
        }

        private int ComputeDistance((int x, int y) a, (int x, int y) b)
        {
            Vector2Int aPos = new Vector2Int(a.x, a.y);
            Vector2Int bPos = new Vector2Int(b.x, b.y);
            return HexMapUtility.CubeDistance(aPos, bPos);
        }

        private JObject GetPlayer(Dictionary<ulong, JObject> objectData)
        {
            return GetInstanceOfType(objectData, "Archmage.Player+PlayerDataRow, Archmage.Core");
        }

        private (int x, int y) GetPlayerLocation(Dictionary<ulong, JObject> objectData, JObject player)
        {
            // currentLocation holds a saved object id, which is resolved to the location row that
            // carries x and y.
            var locationId = player["currentLocation"].ToObject<ulong>();
            var location = GetInstanceById(objectData, locationId);
            return GetPosition(location);
        }

        (int x, int y) GetPosition(JObject location)
        {
            var x = location["x"].ToObject<int>();
            var y = location["y"].ToObject<int>();
            return (x, y);
        }
    }
}
