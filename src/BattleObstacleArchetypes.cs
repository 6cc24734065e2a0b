/*
 * Static registry of BattleObstacleArchetype templates by guid. GetTemplate returns null for an
 * unknown guid without logging, and AddTemplate overwrites an entry that shares a guid.
 */
using System.Collections.Generic;
using Defiance;

namespace Archmage
{
    public static class BattleObstacleArchetypes
    {
        public static BattleObstacleArchetype GetTemplate(string templateId)
        {
            templatesById.TryGetValue(templateId, out var template);

            return template;
        }

        public static void AddTemplate(BattleObstacleArchetype template)
        {
            templatesById[template.guid] = template;
        }

        public static void DisposeTemplates()
        {
            templatesById.Clear();
        }

        static Dictionary<string, BattleObstacleArchetype> templatesById = new Dictionary<string, BattleObstacleArchetype>();
    }
}
