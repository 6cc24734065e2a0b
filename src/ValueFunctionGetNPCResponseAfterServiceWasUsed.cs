/*
 * A value function that asks a Character for its response after a Service was used and returns the
 * text as a string. GetValue extracts both inputs, asserts that each is present, then passes the
 * service to the character's GenerateResponseAfterServiceWasUsed.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Archmage.Services;
using Defiance;

namespace Archmage {

    public class ValueFunctionGetNPCResponseAfterServiceWasUsed : ValueFunctionBase
    {
        public ValueFunctionGetNPCResponseAfterServiceWasUsed()
        {
            contract.label = "Get NPC Response After Service Usage";
            contract.description = "Generates a response text from the given character after the given service was used.";
            contract.AddText("Generates a response from ");
            contract.AddRequirement<Character>("Character");
            contract.AddText(" after ");
            // Requirements are added in the order GetValue reads them: Character at index 0,
            // Service at index 1.
            contract.AddRequirement<Service>("Service");
            contract.AddText(" was successfully used.");
            contract.deliverType = typeof(string);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            var npc = await Extract<Character>(vars, 0, context);
            // The inputs are awaited one after another, character first, then service.
            var service = await Extract<Service>(vars, 1, context);
            DLogger.Assert(npc != null,
                () => $"Expected `npc` to be non-null, but found null. Check the data.");
            DLogger.Assert(service != null, 
                () => $"Expected `service` to be non-null, but found null. Check the data.");
            return npc.GenerateResponseAfterServiceWasUsed(service);
        }

        public override string GetTypeName()
        {
            // This name identifies the function, so it must stay distinct from the other value
            // functions' names.
            return "GetNPCResponseAfterServiceWasUsed";
        }
        
    }

}
