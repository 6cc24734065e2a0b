/*
 * Keeps BattleTerrain templates by guid alongside the live BattleTerrain instances.
 * RefreshAllTemplates fetches each instance's template by the instance's guid and feeds it to
 * SetDataFromTemplate. DisposeTemplates and DisposeInstances reset the two collections
 * independently.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
    public static class BattleTerrains
    {
        public static void AddTemplate(BattleTerrainTemplate template)
        {
            templatesById[template.guid] = template;
        }

        public static BattleTerrainTemplate GetTemplate(string templateId)
        {
            templatesById.TryGetValue(templateId, out var template);

            return template;
        }

        public static void RegisterInstance(BattleTerrain instance)
        {
            instances.Add(instance);
        }

        public static void DeregisterInstance(BattleTerrain instance)
        {
            instances.Remove(instance);
        }

        public static void RefreshAllTemplates()
        {
            foreach (var instance in instances)
            {
                // If no template is registered under the instance's guid, this is null and is
                // still passed on. Adding or removing instances during the loop would throw.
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

        static Dictionary<string, BattleTerrainTemplate> templatesById = new Dictionary<string, BattleTerrainTemplate>();
        static List<BattleTerrain> instances = new List<BattleTerrain>();
    }
}
