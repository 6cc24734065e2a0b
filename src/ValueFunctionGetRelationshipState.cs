/*
 * Defines a value function that reads Character A from slot 0 and Character B from slot 1, and
 * returns the RelationshipState of A's relationship toward B.
 */
using System;
using Archmage.DataStructure;
using System.Threading.Tasks;

namespace Archmage
{

    public class ValueFunctionGetRelationshipState : ValueFunctionBase
    {

        public ValueFunctionGetRelationshipState()
        {
            contract.label = "Get Relationship State";
            contract.description = "Returns the current relationship state from one character to another.";
            contract.AddText("Get ");
            contract.AddRequirement<Character>("Character A");
            contract.AddText("'s Relationship State with");
            contract.AddRequirement<Character>("Character B");
            contract.AddText(".");
            contract.deliverType = typeof(RelationshipState);
        }

        //See Context.cs
        public override async Task<object> GetValue(System.Collections.Generic.List<Evaluate> vars, Context context)
        {
            var charA = await Extract<Character>(vars, 0, context, null);
            var charB = await Extract<Character>(vars, 1, context, null);

            // Order matters: the call runs on charA with charB as its argument, so swapping the
            // slots asks for B's relationship with A instead. A null charA throws
            // NullReferenceException.
            return charA.GetRelationship(charB).GetState();
        }

        public override string GetTypeName()
        {
            return "GetRelationshipState";
        }
    }
}
