/*
 * Describes how a step reads as English and which argument types it needs, as an ordered list of
 * text pieces and typed requirements. The list is built with AddText and AddRequirement or loaded
 * from JSON. Requirements are counted in order to map an argument index to its type and its
 * default support.
 */
using System;
using System.Collections.Generic;
using Defiance;
using Newtonsoft.Json.Linq;

namespace Archmage.DataStructure
{
    /// <summary>
    /// Where the label/description goes over the evaluate this represents as a whole
    /// </summary>
    public class Contract
    {
        public string label;
        public string description;
        public string typeName;
        public List<EnglishCode> englishCode = new List<EnglishCode>();

        public Contract()
        {

        }

        public Contract(JObject jObject)
        {
            typeName = (string)jObject["typeName"];
            label = (string)jObject["label"];
            description = (string)jObject["description"];

            // Each entry with non-empty text becomes a text piece; any other entry is read as a
            // requirement.
            var englishCodeList = jObject["englishCode"].ToObject<List<JObject>>();
            foreach (var englishCodeItem in englishCodeList)
            {
                string text = (string)englishCodeItem["text"];

                if (!text.IsEmpty())
                {
                    var english = new EnglishCodeText(text);
                    englishCode.Add(english);
                }
                else
                {
                    // Type.GetType yields null for a name it cannot resolve, and that null becomes
                    // the requirement's type.
                    Type t = Type.GetType((string)englishCodeItem["typeName"]);
                    int position = (int) englishCodeItem["position"];
                    string defaultText = (string)englishCodeItem["defaultText"];
                    bool supportsDefault = (bool)englishCodeItem["supportsDefault"];
                    // Dependencies are not read from the data, so every loaded requirement gets
                    // -1.
                    int dependencies = -1;

                    var english = new EnglishCodeRequirement(t, defaultText, dependencies, position, supportsDefault);
                    englishCode.Add(english);
                }
            }
        }

        public virtual void SerializeInternal(JObject jObject)
        {
        }

        /// <summary>
        /// Pieces are appended, so call order sets both the English order and the argument index of
        /// each requirement.
        /// </summary>
        internal void AddRequirement<T>(string defaultName = null, int dependsOnPosition = -1, int addToPosition = -1, bool supportsDefault = false)
        {
            var english = new EnglishCodeRequirement(typeof(T), defaultName, dependsOnPosition, addToPosition, supportsDefault);
            this.englishCode.Add(english);
        }

        internal void AddText(string text)
        {
            var english = new EnglishCodeText(text);
            this.englishCode.Add(english);
        }

        /// <summary>
        /// Walks the requirements while counting them. A requirement with position -1 matches when
        /// its count equals index; one with a set position matches that index. For the For Loop
        /// contract, index 0 gives int, 1 gives ActionEvaluate and 2 gives null.
        /// </summary>
        public Type GetRequiredType(int index)
        {
            int requirementCount = 0;

            foreach (var englishCode in this.englishCode)
            {
                if (englishCode is EnglishCodeRequirement englishCodeRequirement)
                {
                    // The requirement count is the argument index. A requirement with a fixed
                    // position matches when its position equals the requested index.
                    if (englishCodeRequirement.position == index || ( englishCodeRequirement.position == -1 && requirementCount == index))
                    {
                        return englishCodeRequirement.t;
                    }

                    requirementCount++;
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the same matching as GetRequiredType, and an index that no requirement matches
        /// reports true.
        /// </summary>
        public bool GetSupportsDefault(int index)
        {
            int requirementCount = 0;

            foreach (var englishCode in this.englishCode)
            {
                if (englishCode is EnglishCodeRequirement englishCodeRequirement)
                {
                    if (englishCodeRequirement.position == index || (englishCodeRequirement.position == -1 && requirementCount == index))
                    {
                        return englishCodeRequirement.supportsDefault;
                    }

                    requirementCount++;
                }
            }

            return true;
        }
    }
}
