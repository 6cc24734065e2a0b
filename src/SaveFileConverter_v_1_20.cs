/*
 * Replaces the statExp dictionary of each StatExpManager DataRow with a statExpKeys array and a
 * statExpValues array. The values array holds each controller's Get() result. The data then goes
 * to base.Convert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Archmage 
{
	public class SaveFileConverter_v_1_20 : SaveFileVersionConverter
	{
        public SaveFileConverter_v_1_20()
        {
            nextConverter = new SaveFileConverter_v_1_21();
        }

        protected override Dictionary<ulong, JObject> Convert(Dictionary<ulong, JObject> objectData, string folderPath)
		{
			foreach (KeyValuePair<ulong,JObject> item in objectData)
			{
				// Type.GetType resolves the stored type name. A name it cannot resolve gives null,
				// and that row is skipped.
				if(Type.GetType(item.Value["$type"].Value<string>()) == typeof(StatExpManager.DataRow))
				{
                    UpdateStatExpManager(item);
                }
            }
            return base.Convert(objectData, folderPath); 
        }

        void UpdateStatExpManager(KeyValuePair<ulong, JObject> item) 
        {
            Dictionary<Stat, ExpController> statExp = item.Value.Property("statExp").Children().First().ToObject<Dictionary<Stat, ExpController>>();
            List<Stat> statExp_keys = statExp.Keys.ToList();
            // Values come from the same dictionary as the keys, so statExpValues[i] belongs to
            // statExpKeys[i]. Only the number from Get() is kept, not the whole controller.
            List<float> statExp_values = statExp.Values.Select((ExpController controller) => controller.Get()).ToList();
            item.Value.Property("statExp").AddAfterSelf(
                new JProperty("statExpValues", statExp_values)
            );
            item.Value.Property("statExp").AddAfterSelf(
                new JProperty("statExpKeys", statExp_keys)
            );
            item.Value.Property("statExp").Remove();
        }

    }

}
