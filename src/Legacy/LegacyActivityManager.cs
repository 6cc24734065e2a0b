/*
 * Owns every legacy activity in a static singleton. CreateLegacyActivity assigns the next id,
 * attaches the template and registers the activity in an ordered list and an id dictionary.
 * Templates live in a static dictionary that survives DisposeInstances. Save writes only the list;
 * Load rebuilds the dictionary, the highest id and the template links, so templates must be added
 * before Load.
 */
using System;
using System.Collections.Generic;
using Archmage.Creatures;
using Defiance;
using UnityEngine;

namespace Archmage.Legacy
{
    [Serializable]
    public class LegacyActivityManager
    {
        #region Serialized
        
        /// <summary>
        /// Not saved despite its region. Starting at -1 gives the first activity id 0, and Load
        /// recomputes it from the saved ids.
        /// </summary>
        [NonSerialized] private int highestLegacyActivityId = -1;

        /// <summary>
        /// JsonUtility writes only the declared LegacyActivity fields, so Load rebuilds each activity
        /// as the type that its template id makes (a LegacyActivityKillRival for "KilledRival").
        /// </summary>
        [SerializeField] private List<LegacyActivity> legacyActivitiesByOrder = new List<LegacyActivity>();
        
        #endregion
        
        #region Unserialized
        
        /// <summary>
        /// Rebuilt on Load from the ordered list.
        /// </summary>
        [NonSerialized] private Dictionary<int, LegacyActivity> legacyActivitiesById = new Dictionary<int, LegacyActivity>();
        
        #endregion

        #region Static Instances

        [NonSerialized] private static LegacyActivityManager instance = new LegacyActivityManager();

        #endregion

        #region Static Templates

        [NonSerialized] private static Dictionary<string, LegacyActivityTemplate> legacyActivityTemplatesById =
            new Dictionary<string, LegacyActivityTemplate>();

        #endregion
        
        #region Static Util

        /// <summary>
        /// A template with an existing id replaces the old one; RefreshAllTemplates then re-links
        /// activities to the new object.
        /// </summary>
        public static void AddLegacyActivityTemplate(LegacyActivityTemplate template)
        {
            legacyActivityTemplatesById[template.id] = template;
        }
        
        public static LegacyActivityTemplate GetLegacyActivityTemplateById(string templateId)
        {
            if (legacyActivityTemplatesById.TryGetValue(templateId, out var legacyActivityTemplate))
            {
                return legacyActivityTemplate;
            }

            throw new Exception("Could not find LegacyActivityTemplate with id:" + templateId);
        }

        /// <summary>
        /// Dictionary.Add throws when the id is already registered.
        /// </summary>
        public static void AddLegacyActivity(LegacyActivity legacyActivity)
        {
            instance.legacyActivitiesByOrder.Add(legacyActivity);
            instance.legacyActivitiesById.Add(legacyActivity.legacyActivityId, legacyActivity);
            if (legacyActivity.legacyActivityId > instance.highestLegacyActivityId)
            {
                instance.highestLegacyActivityId = legacyActivity.legacyActivityId;
            }
        }

        /// <summary>
        /// guid serves as both the Create key and the template id, and an unknown guid throws. The
        /// values list is stored by reference, so later changes the caller makes to it show up in
        /// the activity.
        /// </summary>
        public static LegacyActivity CreateLegacyActivity(string guid, List<int> values, WorldDate time)
        {
            instance.highestLegacyActivityId++;
            var newLegacyActivity = LegacyActivity.Create(guid);
            newLegacyActivity.legacyActivityId = instance.highestLegacyActivityId;
            
            newLegacyActivity.legacyActivityTemplate = LegacyActivityManager.GetLegacyActivityTemplateById(guid);
            newLegacyActivity.legacyActivityTemplateId = guid;
            newLegacyActivity.values = values;
            newLegacyActivity.date = time;
            AddLegacyActivity(newLegacyActivity);
            return newLegacyActivity;
        }

        /// <summary>
        /// Throws rather than returning null for an unknown id.
        /// </summary>
        public static LegacyActivity GetLegacyActivityById(int targetId)
        {
            if(instance.legacyActivitiesById.TryGetValue(targetId, out var legacyActivity))
                return legacyActivity;
            throw new Exception("Could not find LegacyActivity with id:" + targetId);
        }
        
        /// <summary>
        /// Clears the collections, then swaps in a fresh manager; templates are untouched.
        /// </summary>
        public static void DisposeInstances()
        {
            instance.legacyActivitiesByOrder.Clear();
            instance.legacyActivitiesById.Clear();
            instance.highestLegacyActivityId = -1;
            
            instance = new LegacyActivityManager();
        }
        
        public static void DisposeTemplates()
        {
            legacyActivityTemplatesById.Clear();
        }
        
        /// <summary>
        /// Re-links every activity to the template currently registered under its id.
        /// </summary>
        public static void RefreshAllTemplates()
        {
            foreach (var legacyActivity in instance.legacyActivitiesByOrder)
            {
                var templateId = legacyActivity.legacyActivityTemplateId;

                legacyActivity.legacyActivityTemplate = LegacyActivityManager.GetLegacyActivityTemplateById(templateId);
            }
        }

        public static void Load(string json)
        {
            instance = JsonUtility.FromJson<LegacyActivityManager>(json);
            
            for (int i = 0; i < instance.legacyActivitiesByOrder.Count; i++)
            {
                var legacyActivity = LegacyActivity.Create(instance.legacyActivitiesByOrder[i].legacyActivityTemplateId);
                // FromJsonOverwrite copies the saved id, template id, date and values onto the new
                // object before it replaces the list entry.
                JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(instance.legacyActivitiesByOrder[i]), legacyActivity);
                instance.legacyActivitiesByOrder[i] = legacyActivity;
                // Duplicate saved ids make Add throw.
                instance.legacyActivitiesById.Add(legacyActivity.legacyActivityId, legacyActivity);
                var templateId = legacyActivity.legacyActivityTemplateId;

                var templateInLegacyActivity = LegacyActivityManager.GetLegacyActivityTemplateById(templateId);
                legacyActivity.legacyActivityTemplate = templateInLegacyActivity;
                if (legacyActivity.legacyActivityId > instance.highestLegacyActivityId)
                {
                    instance.highestLegacyActivityId = legacyActivity.legacyActivityId;
                }
            }
        }
        
        public static string Save(bool prettyPrint = true)
        {
            return JsonUtility.ToJson(instance, prettyPrint);
        }

        #endregion
    }

    [Serializable]
    public class LegacyActivityTemplate
    {
        #region Serialized
        
        [SerializeField] public string id;
        [SerializeField] public bool enabled;
        [SerializeField] public int score;
        [SerializeField] public string description;
        [SerializeField] public string pluralDescription;

        #endregion
    }
}
