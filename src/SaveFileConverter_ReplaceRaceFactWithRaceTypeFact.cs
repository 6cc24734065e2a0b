/*
 * Changes the stored race fact so it holds RaceType enum numbers instead of references to race
 * rows. One pass over all rows does three things: it records each race DataRow's id with its
 * RaceType, renames the race field of Facts rows to raceType, and keeps the generic race fact row.
 * Only after that pass, when every race row id is known, is the fact retyped and each entry
 * replaced with its mapped number. The edited data then goes to base.Convert.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Archmage
{
    public class SaveFileConverter_ReplaceRaceFactWithRaceTypeFact : SaveFileVersionConverter
    {
        public SaveFileConverter_ReplaceRaceFactWithRaceTypeFact()
        {
            nextConverter = new SaveFileConverter_AddQuestGUIDs();
        }

        // Replace race facts with raceType facts
        protected override Dictionary<ulong, JObject> Convert(Dictionary<ulong, JObject> objectData, string folderPath)
        {
            // Each of the six race DataRow type strings maps to the RaceType value that replaces
            // it. A race row of any other type is not recorded.
            Dictionary<string, int> raceMap = new Dictionary<string, int>
            {
                {"Archmage.RaceBandit+DataRow, Archmage.Core", (int)RaceType.Bandit},
                {"Archmage.RaceSkeleton+DataRow, Archmage.Core", (int)RaceType.Skeleton},
                {"Archmage.RaceWolf+DataRow, Archmage.Core", (int)RaceType.Wolf},
                {"Archmage.RaceSpider+DataRow, Archmage.Core", (int)RaceType.Spider},
                {"Archmage.RaceHuman+DataRow, Archmage.Core", (int)RaceType.Human},
                {"Archmage.RaceGoblin+DataRow, Archmage.Core", (int)RaceType.Goblin},
            };
            List<string> raceTypes = raceMap.Keys.ToList();

            Dictionary<ulong, int> raceIDsToType = new Dictionary<ulong, int>();
            JObject raceFactObject = null;

            foreach ((ulong id, JObject rowData) in objectData)
            {
                JObject row = rowData;

                string type = row["$type"].Value<string>();
                if (raceTypes.Contains(type))
                {
                    // Keyed by row id, so a fact entry holding 5, where row 5 is a RaceWolf
                    // DataRow, later becomes (int)RaceType.Wolf.
                    raceIDsToType[id] = raceMap[type];
                }

                // For the Facts object, replace race facts with raceType facts
                if (type.Equals("Archmage.Facts+DataRow, Archmage.Core"))
                {
                    int raceTypeFactID = row["race"].Value<int>();
                    // The value is copied unchanged. Adding raceType after race and then removing
                    // race leaves raceType in race's old position.
                    row.Property("race").AddAfterSelf
                    (
                        new JProperty("raceType", raceTypeFactID)
                    );
                    row.Property("race").Remove();
                }

                // Get race fact
                if (type.Equals("Archmage.FactGeneric`1+FactGenericDataRow[[Archmage.Race, Archmage.Core]], Archmage.Core"))
                {
                    // If several such rows exist, only the last one enumerated is converted.
                    raceFactObject = row;
                }
            }

            // Replace race fact with raceType fact
            // Replace race row ids in race fact to raceType row ids in raceType fact
            if (raceFactObject is not null)
            {
                // Update type
                raceFactObject["$type"] = "Archmage.FactGeneric`1+FactGenericDataRow[[Archmage.RaceType, Archmage.Core]], Archmage.Core";

                // Update data
                JArray raceFactDataArray = (JArray)raceFactObject["dataValues"];
                for (int i = 0; i < raceFactDataArray.Count; i++)
                {
                    ulong rowID = raceFactDataArray[i].Value<ulong>();
                    // Every id in dataValues must belong to a recorded race row, otherwise this
                    // lookup throws KeyNotFoundException.
                    int raceType = raceIDsToType[rowID];
                    raceFactDataArray[i] = raceType;
                }
                raceFactObject["dataValues"] = raceFactDataArray;

                // Update reference booleans
                JArray raceFactReferenceArray = (JArray)raceFactObject["valueIsReference"];
                for (int i = 0; i < raceFactReferenceArray.Count; i++)
                {
                    // The entries now hold enum numbers instead of row ids, so each flag is set to
                    // "false".
                    raceFactReferenceArray[i] = "false";
                }
                raceFactObject["valueIsReference"] = raceFactReferenceArray;
            }

            return base.Convert(objectData, folderPath);
        }
    }
}
