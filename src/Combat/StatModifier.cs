/*
 * Represents one stat change built from JSON: a stat name resolved through Stats.Find, a query
 * giving the amount, and prerequisites that gate it. GetAmount returns the query result only when
 * every prerequisite holds, and 0 otherwise.
 */
using Archmage.DataStructure;
using Defiance;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Archmage.Combat
{
    [Serializable]
    public class StatModifier : TemplateWithEvaluates
    {
        [SerializeField]
        public string stat;
        StatData statData;

        [SerializeField]
        public EvaluateValue query;

        public StatData GetStat()
        {
            // Resolves the stat by name on first use and keeps it, which covers instances made by
            // the parameterless constructor, where it was never set.
            if(statData == null)
            {
                statData = Stats.Find(stat);
            }
            return statData;
        }

        public int GetAmount(Context context)
        {
            // A failed prerequisite yields 0 instead of evaluating the query.
            if(!IsApplicable(context))
                return 0;
            return query.Get<int>(context);
        }

        public bool IsApplicable(Context context)
        {
            //evaluate each prerequisite
            foreach (var condition in prerequisites)
            {
                //if the result is false, return false
                if (!condition.Get<bool>(context))
                {
                    return false;
                }
            }
            // Reached only when every prerequisite is true, which includes an empty list.
            return true;
        }

        [SerializeField]
        public List<EvaluateValue> prerequisites = new List<EvaluateValue>();

        public StatModifier() { }

        public StatModifier(JObject jObject)
        {
            JsonUtility.FromJsonOverwrite(jObject.ToString(), this);
            query = ParseEvaluate<EvaluateValue>("query", jObject);
            prerequisites = ParseEvaluateList<EvaluateValue>("prerequisites", jObject);

            statData = Stats.Find(stat);
        }

        protected override void Validate()
        {
        }
    }
}
