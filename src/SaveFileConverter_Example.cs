/*
 * Adds an empty fileName property to every Game DataRow, right after its gameInstanceIdGetter
 * property, and then returns what base.Convert gives for the edited data. The second class makes
 * no edits and calls base.Convert directly.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Archmage  
{
    public class SaveFileConverter_Example_1 : SaveFileVersionConverter
    {
        public SaveFileConverter_Example_1()
        {
            // Links Example_2 as the next step. Example_2 sets no nextConverter of its own.
            nextConverter = new SaveFileConverter_Example_2();
        }

        // Add an empty fileName to the game objects.
        protected override Dictionary<ulong, JObject> Convert(Dictionary<ulong, JObject> objectData, string folderPath)
        {  
            foreach (KeyValuePair<ulong, JObject> item in objectData)
            {
                if (item.Value["$type"].Value<string>().Equals("Archmage.Game+DataRow, Archmage.Core"))
                {
                    // Property returns null when gameInstanceIdGetter is absent, so a Game row
                    // without it throws here.
                    item.Value.Property("gameInstanceIdGetter").AddAfterSelf
                    (
                        new JProperty("fileName", "")
                    );
                }
            }
            return base.Convert(objectData, folderPath);
        }
    }

public class SaveFileConverter_Example_2 : SaveFileVersionConverter
{
    protected override Dictionary<ulong, JObject> Convert(Dictionary<ulong, JObject> objectData, string folderPath) 
    {
         return base.Convert(objectData,folderPath);
    }
}

}
