/*
 * Defines a value function that takes a stat name string from slot 0 and a StatsManager from slot
 * 1, parses the name into a Stat, and returns that stat's total value as an int.
 */
using System;
using Archmage.DataStructure;
using Archmage.Stats;
using System.Threading.Tasks;

namespace Archmage
{

    public class ValueFunctionGetStatLevel : ValueFunctionBase
    {

        public ValueFunctionGetStatLevel()
        {
            contract.label = "Get Stat Level";
            contract.AddText("Return the Stat level of ");
            contract.AddRequirement<String>("Stat");
            contract.AddText(" from ");
            contract.AddRequirement<StatsManager>("Stats Manager");
            contract.AddText(".");
            contract.deliverType = typeof(Int32);
        }

        public override async Task<object> GetValue(System.Collections.Generic.List<Evaluate> vars, Context context)
        {
            var statName = await Extract<String>(vars, 0, context, null);
            var stats = await Extract<StatsManager>(vars, 1, context, null);

            Stat stat;
            // The TryParse result is ignored. An unknown name leaves stat at default(Stat).
            Enum.TryParse<Stat>(statName, out stat);
            // Enum.TryParse is case-sensitive by default and also accepts numeric text, so a name
            // that differs only in case fails, and digit text parses to that underlying value.
            return (int)stats.GetTotalStatValue(stat);
        }

        public override string GetTypeName()
        {
            return "GetStatLevel";
        }
    }
}
