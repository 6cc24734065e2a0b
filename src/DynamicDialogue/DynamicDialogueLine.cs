/*
 * Holds the dialogue fragment table read from the Dialogue sheet of Data/DynamicQuests, one row
 * per fragment with its text and up to seven parameters. LoadData replaces the static list
 * wholesale. GetLineFragments is the lookup FillTemplateText uses: it matches a placeholder's
 * tokens against the leading parameters of each row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Defiance;
using UnityEngine;

namespace Archmage.DynamicDialogue
{
    public class DynamicDialogueLine
    {
        /// <summary>
        /// Shared by all lookups; it is empty until LoadData runs and is replaced, not appended to,
        /// on each load.
        /// </summary>
        static List<DynamicDialogueLine> lines = new List<DynamicDialogueLine>();

        public string text;
        /// <summary>
        /// Each parameter starts as an empty string. GetParamsAsList treats a blank parameter after
        /// param1 as the end of the list.
        /// </summary>
        public string param1 = "";
        public string param2 = "";
        public string param3 = "";
        public string param4 = "";
        public string param5 = "";
        public string param6= "";
        public string param7 = "";

        /// <summary>
        /// Shows the text and all seven parameters, blanks included.
        /// </summary>
        public override string ToString()
        {
            return $"{text} - {param1}, {param2}, {param3}, {param4}, {param5}, {param6}, {param7}  ";
        }

        public static void LoadData()
        {
            var excel = new ExcelReaderEx<DynamicDialogueLine>();
            excel.mapping = new List<FieldMap>
            {
                new FieldMap("Text", "text"),
                new FieldMap("Param1", "param1"),
                new FieldMap("Param2", "param2"),
                new FieldMap("Param3", "param3", true),
                new FieldMap("Param4", "param4", true),
                new FieldMap("Param5", "param5", true),
                new FieldMap("Param6", "param6", true),
                new FieldMap("Param7", "param7", true),
            };
            excel.RowValidator = ValidateRow;
            excel.ReadAndParseExcel("Data/DynamicQuests", "Dialogue");
            lines = excel.data;
            Debug.Log($"Loaded templates: {lines.Count}");
        }

        /// <summary>
        /// Null text becomes an empty string rather than failing the row, so such rows load but are
        /// later dropped by FilterLinesBasedOnGameState. A row missing param1 or param2 fails
        /// validation.
        /// </summary>
        static bool ValidateRow(DynamicDialogueLine line)
        {
            if (line.text == null)
                line.text = "";
            if (line.param1 == null ||
                line.param2 == null)
                return false;
            return true;
        }

        /// <summary>
        /// Compares the first N parameters of each row as upper-cased text, where N is the token
        /// count; any later parameters of a row are left for the game-state filter. For tokens Mood
        /// and Happy, a row Mood, Happy, Relationship, Friend matches.
        /// </summary>
        public static List<DynamicDialogueLine> GetLineFragments(List<string> parameters)
        {
            List<DynamicDialogueLine> filteredLines = new List<DynamicDialogueLine>();

            // More than seven tokens match no case, so the list stays empty and the result is
            // null. Placeholders from FillTemplateText always have at least one character, and
            // Split gives at least one token, so they reach case 1 or higher.
            switch (parameters.Count)
            {
                case 0:
                    throw new Exception("No parameters were passed to GetLine");
                case 1:
                    filteredLines = lines.Where(x => x.param1.ToUpper() == parameters[0].ToUpper()).ToList();
                    break;
                case 2:
                    filteredLines = lines.Where(x => x.param1.ToUpper() == parameters[0].ToUpper()
                                                     && x.param2.ToUpper() == parameters[1].ToUpper()).ToList();
                    break;
                case 3:
                    filteredLines = lines.Where(x => x.param1.ToUpper() == parameters[0].ToUpper()
                                                     && x.param2.ToUpper() == parameters[1].ToUpper()
                                                     && x.param3.ToUpper() == parameters[2].ToUpper()).ToList();
                    break;
                case 4:
                    filteredLines = lines.Where(x => x.param1.ToUpper() == parameters[0].ToUpper()
                                                     && x.param2.ToUpper() == parameters[1].ToUpper()
                                                     && x.param3.ToUpper() == parameters[2].ToUpper()
                                                     && x.param4.ToUpper() == parameters[3].ToUpper()).ToList();
                    break;
                case 5:
                    filteredLines = lines.Where(x => x.param1.ToUpper() == parameters[0].ToUpper()
                                                     && x.param2.ToUpper() == parameters[1].ToUpper()
                                                     && x.param3.ToUpper() == parameters[2].ToUpper()
                                                     && x.param4.ToUpper() == parameters[3].ToUpper()
                                                     && x.param5.ToUpper() == parameters[4].ToUpper()).ToList();
                    break;
                case 6:
                    filteredLines = lines.Where(x => x.param1.ToUpper() == parameters[0].ToUpper()
                                                     && x.param2.ToUpper() == parameters[1].ToUpper()
                                                     && x.param3.ToUpper() == parameters[2].ToUpper()
                                                     && x.param4.ToUpper() == parameters[3].ToUpper()
                                                     && x.param5.ToUpper() == parameters[4].ToUpper()
                                                     && x.param6.ToUpper() == parameters[5].ToUpper()).ToList();
                    break;
                case 7:
                    filteredLines = lines.Where(x => x.param1.ToUpper() == parameters[0].ToUpper()
                                                     && x.param2.ToUpper() == parameters[1].ToUpper()
                                                     && x.param3.ToUpper() == parameters[2].ToUpper()
                                                     && x.param4.ToUpper() == parameters[3].ToUpper()
                                                     && x.param5.ToUpper() == parameters[4].ToUpper()
                                                     && x.param6.ToUpper() == parameters[5].ToUpper()
                                                     && x.param7.ToUpper() == parameters[6].ToUpper()).ToList();
                    break;
            }

            // in case nothing was found, return null.
            if (filteredLines.Count == 0)
                return null;
            return filteredLines;
        }
    }
}
