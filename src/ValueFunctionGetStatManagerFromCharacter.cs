/*
 * Defines a value function that takes a Character from slot 0 and returns the result of its
 * GetStats call as a StatsManager, the type GetStatLevel expects in its second slot.
 */
using System;
using Archmage.DataStructure;
using Archmage.Stats;
using System.Threading.Tasks;

namespace Archmage
{

    public class ValueFunctionGetStatManagerFromCharacter : ValueFunctionBase
    {

        public ValueFunctionGetStatManagerFromCharacter()
        {
            contract.label = "Get Stats Manager from Character";
            contract.AddText("Return the Stat Manager from ");
            contract.AddRequirement<Character>("Character");
            contract.AddText(".");
            contract.deliverType = typeof(StatsManager);
        }

        public override async Task<object> GetValue(System.Collections.Generic.List<Evaluate> vars, Context context)
        {
            var character = await Extract<Character>(vars, 0, context, null);
            // A null character throws NullReferenceException here.
            return character.GetStats();
        }

        public override string GetTypeName()
        {
            return "GetStatManagerFromCharacter";
        }
    }
}
