/*
 * Chains save-file converters that upgrade raw JSON objects, keyed by save id, before they become
 * data rows. UpdateSaveFile applies this converter's Convert and passes the result to
 * nextConverter. The last converter in the chain calls GameSaveSystem.ConvertToDataRows.
 * Subclasses override Convert and use the protected helpers to find objects by their $type string,
 * read values, prune id lists, compute a new id, and read or overwrite JSON files.
 */
using Defiance;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
    public abstract class SaveFileVersionConverter
    {
        /// <summary>
        /// Next step in the chain; null ends it.
        /// </summary>
        public SaveFileVersionConverter nextConverter;

        /// <summary>
        /// E.g. with A.nextConverter = B and B.nextConverter null, A.Convert then B.Convert run
        /// before the conversion to rows. Each step receives the dictionary returned by the
        /// previous one.
        /// </summary>
        public Dictionary<ulong, BaseDataRow> UpdateSaveFile(Dictionary<ulong, JObject> objectData,
                                                             JsonSerializer serializer,
                                                             string folderPath)
        {
            objectData =
                Convert(objectData, folderPath);
            if (nextConverter == null)
            {
                return GameSaveSystem.ConvertToDataRows(objectData, serializer);
            }
            return nextConverter.UpdateSaveFile(objectData,
                                                serializer,
                                                folderPath);
        }

        /// <summary>
        /// The default leaves the data unchanged.
        /// </summary>
        protected virtual Dictionary<ulong, JObject> Convert(Dictionary<ulong, JObject> objectData,
                                                             string folderPath)
        {
            return objectData;
        }

        /// <summary>
        /// Ids are collected into a list before removal so the dictionary isn't modified while
        /// being enumerated. The returned ids let callers strip references with
        /// RemoveValuesFromList.
        /// </summary>
        protected List<ulong> RemoveInstancesOfType(Dictionary<ulong, JObject> objectData, string fullType)
        {
            List<ulong> instancesToRemove =
                objectData.Where(x => x.Value["$type"].Value<string>() == fullType).Select(x => x.Key).ToList();
            foreach (ulong idToRemove in instancesToRemove)
            {
                objectData.Remove(idToRemove);
            }
            return instancesToRemove;
        }

        /// <summary>
        /// Returns the first match in dictionary enumeration order, or null when nothing matches.
        /// </summary>
        protected JObject GetInstanceOfType(Dictionary<ulong, JObject> objectData, string fullType)
        {
            foreach (KeyValuePair<ulong, JObject> keyPair in objectData)
            {
                if ((string)keyPair.Value["$type"] == fullType)
                {
                    return keyPair.Value;
                }
            }
            return null;
        }

        protected List<JObject> GetInstancesOfType(Dictionary<ulong, JObject> objectData, string fullType)
        {
            List<JObject> jObjects = new List<JObject>();
            foreach (KeyValuePair<ulong, JObject> keyPair in objectData)
            {
                if ((string)keyPair.Value["$type"] == fullType)
                {
                    jObjects.Add(keyPair.Value);
                }
            }
            return jObjects;
        }

        /// <summary>
        /// Does nothing when key is absent. Otherwise the list is rewritten as a new array, e.g.
        /// [3, 5, 7] minus [5] becomes [3, 7].
        /// </summary>
        protected void RemoveValuesFromList<T>(JObject jObject, string key, List<T> valuesToRemove)
        {
            if (jObject.ContainsKey(key))
            {
                List<T> idList = GetValueOrDefaultFrom(jObject, key, new List<T>());
                // Every entry that appears in valuesToRemove is dropped from the list.
                idList.RemoveAll(value => valuesToRemove.Contains(value));
                jObject[key] = new JArray(idList);
            }
        }

        /// <summary>
        /// A missing key makes GetValue return null, so ToObject throws; use GetValueOrDefaultFrom
        /// when the key may be absent.
        /// </summary>
        protected T GetValueFrom<T>(JObject jObject, string key)
        {
            return jObject.GetValue(key).ToObject<T>();
        }

        protected T GetValueOrDefaultFrom<T>(JObject jObject, string key, T defaultValue)
        {
            if (!jObject.ContainsKey(key))
            {
                return defaultValue;
            }
            return GetValueFrom<T>(jObject, key);
        }

        /// <summary>
        /// Type.GetType returns null when the stored name can't be resolved.
        /// </summary>
        protected Type GetCSharpType(JObject jObject)
        {
            return Type.GetType(GetValueFrom<string>(jObject, "$type"));
        }

        protected ulong GetIdOf(JObject jObject)
        {
            return GetValueFrom<ulong>(jObject, "$id");
        }

        protected List<ulong> GetIdsFrom(JObject jObject, string key)
        {
            return GetValueFrom<List<ulong>>(jObject, key);
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for an unknown id.
        /// </summary>
        protected JObject GetInstanceById(Dictionary<ulong, JObject> objectData, ulong id)
        {
            return objectData[id];
        }

        protected JObject GetFileAsJObject(string path)
        {
            string fileText = File.ReadAllText(path);
            return JObject.Parse(fileText);
        }

        /// <summary>
        /// Replaces the whole file content.
        /// </summary>
        protected void SaveJObjectOverFile(string path, JObject jObject)
        {
            string fileText = jObject.ToString();
            File.WriteAllText(path, fileText);
        }

        /// <summary>
        /// The next free id is the highest key plus one, e.g. keys 4, 9 and 12 give 13; an empty
        /// dictionary makes Max throw.
        /// </summary>
        protected ulong GetNextSaveId(Dictionary<ulong, JObject> objectData)
        {
            List<ulong> ids = objectData.Keys.ToList();
            return ids.Max() + 1;
        }
    }
}
