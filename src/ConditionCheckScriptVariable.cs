/*
 * Tests one quest variable, looked up by its upper-cased name, against a literal or another
 * variable using the operator text in a ScriptCheck. Integer and long values allow six operators,
 * booleans only == and !=, and anything else yields false.
 */
using System.Security.Cryptography.X509Certificates;
using Archmage.Bard.Shared;

#pragma warning disable 0649

namespace Archmage
{
    public class ConditionCheckScriptVariable : QuestCondition
    {
        public ScriptCheck check;

        public ConditionCheckScriptVariable(ScriptCheck sc)
        {
            check = sc;
        }

        public override bool IsMet(object self, Quest quest)
        {
            object v = quest.variables[check.name.ToUpper()];
            int? iv = v as int?;
            long? lv = v as long?;
            bool? bv = v as bool?;
            // Narrowing a long lets both integer kinds share the branch below.
            if (lv != null) iv = (int)lv;
            if (iv != null)
            {
                int val = 0;
                // Value "$count" is read as variable COUNT; otherwise the text is parsed, so value
                // "3" with ">=" passes once the variable reaches 3.
                if (check.valueIsVariable)
                    val = quest.GetVariable<int>(check.value.ToUpper().Replace("$", ""));
                else
                    val = System.Convert.ToInt32(check.value);

                switch (check.operation)
                {
                    case "<=": return iv <= val;
                    case "<": return iv < val;
                    case "!=": return iv != val;
                    case "==": return iv == val;
                    case ">": return iv > val;
                    case ">=": return iv >= val;
                }
            }
            if (bv != null)
            {
                bool val = System.Convert.ToBoolean(check.value);
                switch (check.operation)
                {
                    case "!=": return bv != val;
                    case "==": return bv == val;
                }
            }
            return false;
        }
    }
}
