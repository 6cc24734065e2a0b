/*
 * Stores BattleLayout templates keyed by guid and tracks the registered BattleLayout instances. A
 * refresh reapplies to each instance the template stored under that instance's guid. Templates and
 * instances are cleared separately.
 */
using System.Collections.Generic;
using Defiance;

namespace Archmage
{
    public static class BattleLayouts
    {
        public static BattleLayoutTemplate GetTemplate(string templateId)
        {
            templatesById.TryGetValue(templateId, out var template);

            return template;
        }

        public static void AddTemplate(BattleLayoutTemplate template)
        {
            templatesById[template.guid] = template;
        }

        public static void RegisterInstance(BattleLayout layout)
        {
            instances.Add(layout);
        }

        public static void DeregisterInstance(BattleLayout layout)
        {
            instances.Remove(layout);
        }

        public static void RefreshAllTemplates()
        {
            foreach (var instance in instances)
            {
                // The lookup returns null for an unknown guid, and that null reaches
                // SetDataFromTemplate. Changing the instance list inside the loop makes the
                // enumerator throw.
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

        static Dictionary<string, BattleLayoutTemplate> templatesById = new Dictionary<string, BattleLayoutTemplate>();
        static List<BattleLayout> instances = new List<BattleLayout>();
    }
}
