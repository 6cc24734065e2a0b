/*
 * Static registry of BattleUnitArchetype templates keyed by guid. AddTemplate replaces any entry
 * with the same guid, and DisposeTemplates clears all of them.
 */
using System.Collections.Generic;
using Defiance;

namespace Archmage
{
    public static class BattleArchetypes
    {
        public static BattleUnitArchetype GetTemplate(string templateId)
        {
            templatesById.TryGetValue(templateId, out var template);

            // A miss is only reported through DLogger.Assert, and the caller still receives null.
            DLogger.Assert(template != null, () => $"No BattleUnitArchetype was found for guid {templateId}",
                ProcessTag.Battle, ProcessTag.Templates);

            return template;
        }

        public static void AddTemplate(BattleUnitArchetype template)
        {
            templatesById[template.guid] = template;
        }

        public static void DisposeTemplates()
        {
            templatesById.Clear();
        }

        static Dictionary<string, BattleUnitArchetype> templatesById = new Dictionary<string, BattleUnitArchetype>();
    }
}
