/*
 * Static registry of BattleDifficulty templates keyed by guid. AddTemplate fills it and overwrites
 * duplicate guids, and DisposeTemplates empties it.
 */
using System.Collections.Generic;
using Defiance;

namespace Archmage
{
    public static class BattleDifficulties
    {
        public static BattleDifficulty GetTemplate(string templateId)
        {
            templatesById.TryGetValue(templateId, out var template);

            // A missing guid only triggers the DLogger assertion, and the caller still receives
            // null.
            DLogger.Assert(template != null, () => $"No BattleDifficulty was found for guid {templateId}",
                ProcessTag.Battle, ProcessTag.Templates);

            return template;
        }

        public static void AddTemplate(BattleDifficulty template)
        {
            templatesById[template.guid] = template;
        }

        public static void DisposeTemplates()
        {
            templatesById.Clear();
        }

        static Dictionary<string, BattleDifficulty> templatesById = new Dictionary<string, BattleDifficulty>();
    }
}
