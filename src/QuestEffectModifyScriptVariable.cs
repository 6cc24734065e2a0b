/*
 * Applies an operation, given as three strings, to one quest variable stored under its upper-cased
 * name. Int and long values get arithmetic. Bool values are replaced by the parsed text. A value
 * of any other type is written back unchanged.
 */
using System;
using Defiance;


namespace Archmage
{
    class QuestEffectModifyScriptVariable : QuestEffect
    {
        public string variableName;
        public string operation;
        public string value;


        public QuestEffectModifyScriptVariable(string variableName, string operation, string value)
        {
            this.variableName = variableName.ToUpper();
            this.operation = operation;
            this.value = value;
        }

        public override void Execute(Quest quest)
        {
            object variable = quest.variables[variableName];
            int? intVariable = variable as int?;
            long? longVariable = variable as long?;
            bool? boolVariable = variable as bool?;


            // A long is cast to int, so it is stored back as an int rather than a long.
            if (longVariable != null)
                intVariable = (int)longVariable;


            if (intVariable != null)
            {
                int valueInt = value.ParseIntSafely();
                if (operation == "+=") intVariable += valueInt;
                if (operation == "-=") intVariable -= valueInt;
                // "==" assigns rather than compares. An unrecognised operation leaves the number
                // as it was.
                if (operation == "==") intVariable = valueInt;
                if (operation == "*=") intVariable *= valueInt;
                if (operation == "/=") intVariable /= valueInt;
                variable = intVariable;
            }

            if (boolVariable != null)
            {
                // bool.Parse accepts "true" or "false" in any letter case and throws
                // FormatException for any other text.
                boolVariable = bool.Parse(value);
                variable = boolVariable;
            }

            quest.variables[variableName] = variable;
        }
    }
}
