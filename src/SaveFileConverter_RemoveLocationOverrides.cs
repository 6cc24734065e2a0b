/*
 * Resets currentLocation to 0 on every Character DataRow and then returns base.Convert on the
 * data. The constructor names SaveFileConverter_CombatRewrite as nextConverter.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Archmage
{
    public class SaveFileConverter_RemoveLocationOverrides : SaveFileVersionConverter
    {
        public SaveFileConverter_RemoveLocationOverrides()
        {
            nextConverter = new SaveFileConverter_CombatRewrite();
        }

        // Set all character locations to no location (0)
        protected override Dictionary<ulong, JObject> Convert(Dictionary<ulong, JObject> objectData, string folderPath)
        {
            foreach ((ulong id, JObject rowData) in objectData)
            {
                JObject row = rowData;
                if (row["$type"].Value<string>() == "Archmage.Character+DataRow, Archmage.Core")
                {
                    // Assigning through the indexer creates currentLocation when it is absent and
                    // overwrites it otherwise.
                    row["currentLocation"] = 0;
                }
            }

            return base.Convert(objectData, folderPath);
        }
    }
}
