/*
 * Keeps a static registry of template triggers keyed by guid, plus a list of active copies bound
 * to owners. Loading runs from a file or JObject into LoadTriggersJObject, which reads the
 * "triggers" array. Each entry goes to LoadJObject, which either parses and registers a new
 * template or reuses the one named by loadByGuid, and can attach a copy to an owner.
 * RefreshActiveTriggers pushes current template logic onto every active copy by guid, so templates
 * must be reloaded before it runs.
 */
using System;
using Defiance;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Archmage.GameSaveSystems;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Debug = Defiance.DLogger;

namespace Archmage.DataStructure
{
    public static class TriggerManager
    {
        /// <summary>
        /// availableTriggers and availableTriggersById hold the same templates and are updated
        /// together.
        /// </summary>
        static List<Trigger> availableTriggers = new List<Trigger>();
        static Dictionary<string, Trigger> availableTriggersById = new Dictionary<string, Trigger>();
        
        /// <summary>
        /// Owner-bound copies created by Trigger.AddTo.
        /// </summary>
        static List<Trigger> activeTriggers = new List<Trigger>();
        
        
        private static void AddTrigger(Trigger trigger)
        {
            if (trigger.guid == null)
                throw new Exception("Trigger did not have a guid. All triggers must have a guid.");

            // A second template with an existing guid replaces the first in both collections, so
            // the latest load wins.
            availableTriggersById.TryGetValue(trigger.guid, out var trigger2);
            if (trigger2 != null)
            {
                RemoveTrigger(trigger2);
            }
                
            availableTriggers.Add(trigger);
            availableTriggersById[trigger.guid] = trigger;
        }

        public static void RemoveTrigger(Trigger trigger)
        {
            availableTriggers.Remove(trigger);
            availableTriggersById.Remove(trigger.guid);
        }

        public static Trigger GetTrigger(string id)
        {
            availableTriggersById.TryGetValue(id, out var result);
            if (result != null)
            {
                return result;
            }
            // Unknown ids throw, so a loadByGuid reference to a trigger not yet loaded is fatal.
            throw new NotImplementedException($"No Trigger found matching id \"{id}\"");
        }

        public static List<Trigger> LoadResourceFile(string filePath, Context ownerContext = null)
        {
            JObject triggersFile = GameSaveSystems.ResourceLoader.GetJObject(filePath);

            if (triggersFile == null)
            {
                Debug.Error("Could not find Triggers file: " + filePath);
                return null;
            }
            
            return LoadTriggersJObject(triggersFile, ownerContext);
        }

        public static List<Trigger> LoadExternalFile(string filePath, Context ownerContext = null)
        {
            JObject triggersFile = JObject.Parse(File.ReadAllText(filePath));

            if (triggersFile == null)
            {
                Debug.Error("Could not find Triggers file: " + filePath);
                return null;
            }
            
            return LoadTriggersJObject(triggersFile, ownerContext);
        }
        
        public static List<Trigger> LoadTriggersJObject(JObject jObject, Context ownerContext = null)
        {
            List<Trigger> result = new List<Trigger>();

            // A file without a "triggers" array yields an empty list. Entries load in order, so a
            // loadByGuid entry can reuse a template defined earlier in the same array.
            foreach (JObject triggerObject in jObject["triggers"]?.ToObject<List<JObject>>() ?? new List<JObject>())
            {
                Trigger trigger = LoadJObject(triggerObject, ownerContext);
                result.Add(trigger);
            }

            return result;
        }

        public static Trigger LoadJObject(JObject jObject, Context ownerContext = null)
        {
            Trigger result;
            string loadFromGuid = (string) jObject["loadByGuid"];
            if (loadFromGuid == null)
            {
                result = new Trigger(jObject);
                AddTrigger(result);
            }
            else
            {
                result = GetTrigger(loadFromGuid);
            }

            // For a reused guid this attaches a copy of the shared template; the returned trigger
            // is the template, not the copy.
            if (ownerContext != null)
                result.AddTo(ownerContext);

            return result;
        }

        public static void AddActiveTrigger(Trigger trigger)
        {
            activeTriggers.Add(trigger);
        }

        public static void RemoveActiveTrigger(Trigger trigger)
        {
            trigger.Dispose();
            activeTriggers.Remove(trigger);
        }

        public static void DisposeAvailableTriggers()
        {
            foreach (var trigger in availableTriggers)
            {
                trigger.Dispose();
            }
            availableTriggers.Clear();
            availableTriggersById.Clear();
        }

        public static void RefreshActiveTriggers()
        {
            foreach (var trigger in activeTriggers)
            {
                // Each active copy is matched to the current template by its guid, and a copy
                // whose guid is no longer registered makes GetTrigger throw.
                GetTrigger(trigger.guid).OverwriteLogicOf(trigger);
            }
        }

        public static void AddTriggersTo(List<Trigger> triggers, Context targetContext)
        {
            foreach (var trigger in triggers)
            {
                trigger.AddTo(targetContext);
            }
        }

        public static void AddTriggerTo(string triggerGuid, Context targetContext) =>
            GetTrigger(triggerGuid).AddTo(targetContext);

        public static void DisposeActiveTriggers()
        {
            foreach (var trigger in activeTriggers.ToList())
            {
                trigger.Dispose();
            }
            activeTriggers.Clear();
        }

        public static void Dispose(Context ownerContext)
        {
            // Iterates a snapshot because RemoveActiveTrigger removes from activeTriggers during
            // the loop.
            foreach (var trigger in activeTriggers.ToList())
            {
                if (trigger.ownerContext == ownerContext)
                    RemoveActiveTrigger(trigger);
            }
        }
    }
}
