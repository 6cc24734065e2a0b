/*
 * Builds one damage modifier from a JSON object: plain fields come from Unity's JsonUtility, and
 * the value and prerequisites are parsed as evaluates.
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
    public class DamageModifierTemplate : TemplateWithEvaluates
    {
        public EvaluateValue value;

        [SerializeField]
        public string damageType;

        [SerializeField]
        public string modifierType;

        public List<EvaluateValue> prerequisites = new List<EvaluateValue>();

        public DamageModifierTemplate() { }

        public DamageModifierTemplate(JObject jObject)
        {
            // Runs first so that value and prerequisites, parsed next, replace whatever
            // JsonUtility wrote into those fields.
            JsonUtility.FromJsonOverwrite(jObject.ToString(), this);
            value = ParseEvaluate<EvaluateValue>("value", jObject);
            prerequisites = ParseEvaluateList<EvaluateValue>("prerequisites", jObject);
        }
        protected override void Validate()
        {
        }
    }
}
