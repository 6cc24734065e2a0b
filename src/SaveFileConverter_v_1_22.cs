/*
 * Deletes the magnitude and sqrMagnitude entries, when present, from worldSize in each World
 * DataRow, and then passes the data to base.Convert.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Archmage {

    public class SaveFileConverter_v_1_22 : SaveFileVersionConverter
    {
        public SaveFileConverter_v_1_22()
        {
            nextConverter = new SaveFileConverter_v_1_23();
        }

        protected override Dictionary<ulong, JObject> Convert(Dictionary<ulong, JObject> objectData, string folderPath)
        {
            foreach (var item in objectData)
            {
                if(item.Value["$type"].Value<string>().Equals("Archmage.World+DataRow, Archmage.Core"))
                {
                    // For a World row with no worldSize object, this cast yields null and
                    // ContainsKey throws.
                    if( ((JObject) item.Value.SelectToken("worldSize")).ContainsKey("magnitude") )
                    {
                        // SelectToken returns the value, and its Parent is the JProperty, so
                        // removing the parent deletes the whole key.
                        item.Value.SelectToken("worldSize.magnitude").Parent.Remove();
                    }

                    if( ((JObject) item.Value.SelectToken("worldSize")).ContainsKey("sqrMagnitude") )
                    {
                        item.Value.SelectToken("worldSize.sqrMagnitude").Parent.Remove();
                    }                    
                }
            }  
            return base.Convert(objectData,folderPath);
        }
    }
}
