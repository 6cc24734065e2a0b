/*
 * Holds dialogue templates read from the Templates sheet of Data/DynamicQuests; each template is
 * an objective plus text with bracketed placeholders. Get selects templates by objective, and
 * ProcessReplacements turns the placeholders into Replacement entries that FillTemplateText
 * substitutes.
 */
using System.Collections.Generic;
using System.Linq;
using Defiance;
using UnityEngine;

namespace Archmage.DynamicDialogue
{
    public class DynamicDialogueTemplate
    {
        /// <summary>
        /// Null until LoadData runs, so Get needs LoadData first.
        /// </summary>
        static List<DynamicDialogueTemplate> templates;

        public string objective;
        public string text;
        /// <summary>
        /// Empty until ProcessReplacements fills it from text.
        /// </summary>
        public List<Replacement> replacements = new List<Replacement>();

        public class Replacement
        {
            /// <summary>
            /// The placeholder's content without brackets, used to rebuild "[text]" as the string
            /// to replace.
            /// </summary>
            public string text;

            /// <summary>
            /// The content split on colons, used as the fragment lookup key.
            /// </summary>
            public List<string> tokens;
        }

        public static void LoadData()
        {
            var excel = new ExcelReaderEx<DynamicDialogueTemplate>();
            excel.mapping = new List<FieldMap>
            {
                new FieldMap("Objective", "objective"),
                new FieldMap("Template", "text"),
            };
            excel.RowValidator = ValidateRow;
            excel.ReadAndParseExcel("Data/DynamicQuests", "Templates");
            templates = excel.data;
            Debug.Log($"Loaded templates: {templates.Count}");
        }

        static bool ValidateRow(DynamicDialogueTemplate row)
        {
            if (row.text == null)
                return false;
            return true;
        }

        /// <summary>
        /// Rebuilds the list from scratch on each call. For "Hello [npc], [Mood:Happy]" it yields
        /// npc with token npc, and Mood:Happy with tokens Mood and Happy.
        /// </summary>
        public void ProcessReplacements()
        {
            var parameters = DynamicDialogueEngine.ExtractVariables(text);
            replacements = new List<Replacement>();
            foreach (var param in parameters)
            {
                var tokens = param.Split(":");
                
                replacements.Add(new Replacement { text = param, tokens = tokens.ToList() });
            }
        }

        public static List<DynamicDialogueTemplate> Get(string objective)
        {
            // Matches the objective exactly and case-sensitively.
            return templates.Where(x => x.objective == objective).ToList();
        }
    }
}
