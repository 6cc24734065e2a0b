/*
 * Ties a VECA to a contract of type T, created once per instance, which supplies default support
 * per argument index and the data written by Serialize.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.DataStructure
{
    public abstract class VECASpecific<T> : VECA where T : Contract, new()
    {
        public T contract = new T();

        public override Contract GetGenericContract()
        {
            return contract;
        }

        public override bool GetSupportsDefault(int index)
        {
            return contract.GetSupportsDefault(index);
        }

        public virtual async Task<Type> GetRealType(List<Evaluate> vars, Context context)
        {
            // Returns the runtime type by default; vars and context are unused here and left for
            // overrides.
            return GetType();
        }

        public JObject Serialize()
        {
            JObject json = new JObject();
            json.Add("typeName", GetTypeName());
            json.Add("label", contract.label);
            json.Add("description", contract.description);

            List<JObject> englishCodes = new List<JObject>();
            foreach (EnglishCode code in contract.englishCode)
            {
                englishCodes.Add(code.Serialize());
            }
            json.Add("englishCode", JToken.FromObject(englishCodes));

            // Runs after the common fields so the contract adds its own keys to the same object;
            // adding a key that is already present makes JObject.Add throw.
            contract.SerializeInternal(json);
            return json;
        }
    }
}
