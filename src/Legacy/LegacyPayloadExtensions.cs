/*
 * Turns a payload's activities into one highlight string per distinct template. Each string is
 * made by passing the number of activities with that template into its pluralDescription through
 * TextGen.GetSimpleReplacement.
 */
using System.Collections.Generic;
using Defiance;

namespace Archmage.Legacy
{
    public static class LegacyPayloadExtensions
    {
        public static List<string> GetHighlights(this LegacyPayload legacyPayload)
        {
            var highlights = new List<string>();
            var legacyTemplatesToCount = new Dictionary<LegacyActivityTemplate, int>();
            foreach (var legacyActivity in legacyPayload.legacyActivities)
            {
                var template = legacyActivity.legacyActivityTemplate;
                // TryAdd seeds a count of 0 only the first time, so the next line counts every
                // activity. Three activities sharing a template give that template a count of 3.
                legacyTemplatesToCount.TryAdd(template, 0);
                legacyTemplatesToCount[template]++;
            }

            List<int> replacements = new List<int>();
            foreach (var legacyTemplatesToCountKeyValuePair in legacyTemplatesToCount)
            {
                var description = legacyTemplatesToCountKeyValuePair.Key.pluralDescription;
                // Reused list that holds just the current template's count.
                replacements.Clear();
                replacements.Add(legacyTemplatesToCountKeyValuePair.Value);
                var highlight = TextGen.GetSimpleReplacement(description, replacements);
                highlights.Add(highlight);
            }
            return highlights;
        }
    }
}
