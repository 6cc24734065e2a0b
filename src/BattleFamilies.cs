/*
 * Holds BattleFamily templates by guid, plus the live BattleFamily instances that register
 * themselves. RefreshAllTemplates looks up each instance's template by the instance's own guid and
 * passes it back in through SetDataFromTemplate, so templates need to be added before a refresh.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
    public static class BattleFamilies
    {
        public static void AddTemplate(BattleFamilyTemplate template)
        {
            templatesById[template.guid] = template;
        }

        public static BattleFamilyTemplate GetTemplate(string templateId)
        {
            templatesById.TryGetValue(templateId, out var template);

            return template;
        }

        public static void RegisterInstance(BattleFamily instance)
        {
            instances.Add(instance);
        }

        public static void DeregisterInstance(BattleFamily instance)
        {
            instances.Remove(instance);
        }

        public static void RefreshAllTemplates()
        {
            foreach (var instance in instances)
            {
                // An instance whose guid has no template receives null here. Registering or
                // deregistering instances during this loop would make the enumerator throw.
                var template = GetTemplate(instance.guid);
                instance.SetDataFromTemplate(template);
            }
        }

        public static void DisposeTemplates()
        {
            templatesById.Clear();
        }

        public static void DisposeInstances()
        {
            instances.Clear();
        }

        static Dictionary<string, BattleFamilyTemplate> templatesById = new Dictionary<string, BattleFamilyTemplate>();
        static List<BattleFamily> instances = new List<BattleFamily>();
    }
}
