/*
 * A value function that joins a given number of string arguments, in order, into one string. The
 * contract shows a count followed by three string slots and an ellipsis, while GetValue reads
 * exactly as many strings after the count as the count says.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.DataStructure
{
    public class ValueFunctionConcatStrings : ValueFunctionBase
    {
        public ValueFunctionConcatStrings() : base()
        {
            contract.label = "Concat Strings";
            contract.description = "This can join strings together.";
            contract.AddText("Join ");
            contract.AddRequirement<int>("Number of");
            contract.AddText(" strings: ");
            contract.AddRequirement<string>("String 1");
            contract.AddText(", ");
            contract.AddRequirement<string>("String 2");
            contract.AddText(", ");
            contract.AddRequirement<string>("String 3");
            contract.AddText("...");

            contract.deliverType = typeof(string);
        }

        /// <summary>
        /// The first argument is the count; the strings that follow are joined with no separator.
        /// </summary>
        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            int stringCount = await Extract<int>(vars, 0, context);

            string result = "";
            // With count 2 and the strings "ab" and "c", the result is "abc"; a count of zero or
            // less gives an empty result.
            for (int i = 0; i < stringCount; i++)
            {
                result += await Extract<string>(vars, i + 1, context);
            }

            return result;
        }

        public override string GetTypeName()
        {
            return "ConcatStrings";
        }
    }
}
