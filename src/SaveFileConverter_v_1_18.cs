/*
 * Makes no change of its own: Convert returns base.Convert on the data as given, and the
 * constructor names SaveFileConverter_v_1_19 as nextConverter.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Archmage {

    public class SaveFileConverter_v_1_18 : SaveFileVersionConverter
    {
        public SaveFileConverter_v_1_18()
        {
            nextConverter = new SaveFileConverter_v_1_19();
        }

        protected override Dictionary<ulong, JObject> Convert(Dictionary<ulong, JObject> objectData, string folderPath)
        {
            return base.Convert(objectData, folderPath);
        }
    }
}
