/*
 * Gives each mage tower row a new inventory property set to 0, placed right after mageTowerData.
 * The constructor stores a v_1_22 converter in nextConverter.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Archmage
{
    public class SaveFileConverter_v_1_21 : SaveFileVersionConverter
    {
        public SaveFileConverter_v_1_21()
        {
            this.nextConverter = new SaveFileConverter_v_1_22();
        }

        protected override Dictionary<ulong, JObject> Convert(Dictionary<ulong, JObject> objectData, string folderPath)
        {
            foreach (var objectDatum in objectData)
            {
                // Only an exact match on the full type string is changed; other objects pass
                // through untouched.
                if (objectDatum.Value["$type"].Value<string>().Equals("Archmage.PlayerMageTower+MageTowerDataRow, Archmage.Core"))
                {
                    objectDatum.Value.Property("mageTowerData").AddAfterSelf(new JProperty("inventory", 0));
                }
            }

            return base.Convert(objectData, folderPath);
        }
    }
}
