/*
 * Sets a numeric roomType on every InnRoom DataRow based on its name. It overwrites an existing
 * roomType or inserts one after wellbeing, and then passes the data to base.Convert. The
 * constructor names SaveFileConverter_ReplaceRaceFactWithRaceTypeFact as nextConverter.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Archmage
{
    public class SaveFileConverter_v_1_24 : SaveFileVersionConverter
    {
        public SaveFileConverter_v_1_24()
        {
            nextConverter = new SaveFileConverter_ReplaceRaceFactWithRaceTypeFact();
        }

        //  Add new roomType if missing, copy room name to roomType data
        protected override Dictionary<ulong, JObject> Convert(Dictionary<ulong, JObject> objectData, string folderPath)
        {
            foreach (var item in objectData)
            {
                if (item.Value["$type"].Value<string>().Equals("Archmage.InnRoom+DataRow, Archmage.Core"))
                {
                    string name = item.Value.SelectToken("name").Value<string>();
                    // Only the three exact names match, case included. Any other name, such as
                    // "Common room", falls to Undefined.
                    int convertedRoomType = name switch
                    {
                        "Common Room" => (int) InnRoomType.CommonRoom,
                        "Single Room" => (int) InnRoomType.Single,
                        "Suite" => (int) InnRoomType.Suite,
                        _ => (int) InnRoomType.Undefined
                    };

                    if (item.Value.ContainsKey("roomType"))
                    {
                        item.Value.Property("roomType").Value = convertedRoomType;
                    }
                    else
                    {
                        // A row without roomType must have a wellbeing property, otherwise
                        // Property returns null and this line throws.
                        item.Value.Property("wellbeing").AddAfterSelf(
                            new JProperty("roomType", convertedRoomType)
                        );
                    }
                }
            }

            return base.Convert(objectData, folderPath);
        }
    }
}
