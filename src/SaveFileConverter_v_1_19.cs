/*
 * Rewrites every Buff BuffDataRow so that each of its four adjustment and resist dictionaries
 * becomes a pair of parallel key and value arrays. Convert picks the buff rows by their $type
 * string, calls UpdateBuffs on each, and then passes the data to base.Convert. UpdateBuffs reads
 * all four dictionaries before it touches the row. It then inserts the two arrays for each field
 * and removes the old property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Archmage 
{
	public class SaveFileConverter_v_1_19 : SaveFileVersionConverter
	{
        public SaveFileConverter_v_1_19()
        {
            nextConverter = new SaveFileConverter_v_1_20();
        }

        protected override Dictionary<ulong, JObject> Convert(Dictionary<ulong, JObject> objectData, string folderPath)
		{
			foreach (KeyValuePair<ulong,JObject> item in objectData)
			{
				if(item.Value["$type"].Value<string>().Equals("Archmage.Buff+BuffDataRow, Archmage.Core"))
				{
                    UpdateBuffs(item);
                }
            }
            return base.Convert(objectData, folderPath); 
        }

        /// <summary>
        /// The JObject in item is edited in place, so the changes show in objectData without
        /// writing the pair back.
        /// </summary>
        void UpdateBuffs(KeyValuePair<ulong, JObject> item) 
        {
            // Children().First() takes the property's value. SortedDictionary orders entries by
            // Stat, so the key array comes out in ascending Stat order. A row missing any of these
            // properties throws here.
            SortedDictionary<Stat, float> skillAdjustments = item.Value.Property("skillAdjustments").Children().First().ToObject<SortedDictionary<Stat, float>>();
            SortedDictionary<Stat, float> skillPercentageAdjustments = item.Value.Property("skillPercentageAdjustments").Children().First().ToObject<SortedDictionary<Stat, float>>();
            SortedDictionary<Stat, float> skillExpAdjustments = item.Value.Property("skillExpAdjustments").Children().First().ToObject<SortedDictionary<Stat, float>>();
            // A plain Dictionary keeps no sort order. Keys and Values of the same unchanged
            // dictionary enumerate in matching order, so index i in both lists is one entry.
            Dictionary<BuffType, float> resistChances = item.Value.Property("resistChances").Children().First().ToObject<Dictionary<BuffType, float>>();

            // SaveFileConverter_v_1_23 later finds a key's index in these key arrays and removes
            // that same index from the value arrays, so the two arrays must stay aligned.
            List<Stat> skillAdjustments_keys = skillAdjustments.Keys.ToList();
            List<float> skillAdjustments_values = skillAdjustments.Values.ToList();
            // Values are added first and keys second, both directly after the old property, so the
            // order reads old, Keys, Values. Removing the old property leaves Keys then Values in
            // its place. For entries a→1.5 and b→2 the result is keys [a, b] and values [1.5, 2].
            item.Value.Property("skillAdjustments").AddAfterSelf(
                new JProperty("skillAdjustmentValues", skillAdjustments_values)
            );
            item.Value.Property("skillAdjustments").AddAfterSelf(
                new JProperty("skillAdjustmentKeys", skillAdjustments_keys)
            );
            item.Value.Property("skillAdjustments").Remove();

            List<Stat> skillPercentageAdjustments_keys = skillPercentageAdjustments.Keys.ToList();
            List<float> skillPercentageAdjustments_values = skillPercentageAdjustments.Values.ToList();
            item.Value.Property("skillPercentageAdjustments").AddAfterSelf(
                new JProperty("skillPercentageAdjustmentValues", skillPercentageAdjustments_values)
            );
            item.Value.Property("skillPercentageAdjustments").AddAfterSelf(
                new JProperty("skillPercentageAdjustmentKeys", skillPercentageAdjustments_keys)
            );
            item.Value.Property("skillPercentageAdjustments").Remove();

            List<Stat> skillExpAdjustments_keys = skillExpAdjustments.Keys.ToList();
            List<float> skillExpAdjustments_values = skillExpAdjustments.Values.ToList();
            item.Value.Property("skillExpAdjustments").AddAfterSelf(
                new JProperty("skillExpAdjustmentValues", skillExpAdjustments_values)
            );
            item.Value.Property("skillExpAdjustments").AddAfterSelf(
                new JProperty("skillExpAdjustmentKeys", skillExpAdjustments_keys)
            );
            item.Value.Property("skillExpAdjustments").Remove();

            List<BuffType> resistChances_keys = resistChances.Keys.ToList();
            List<float> resistChances_values = resistChances.Values.ToList();
            item.Value.Property("resistChances").AddAfterSelf(
                new JProperty("resistChanceValues", resistChances_values)
            );
            item.Value.Property("resistChances").AddAfterSelf(
                new JProperty("resistChanceKeys", resistChances_keys)
            );
            item.Value.Property("resistChances").Remove();
        }

    }

}
