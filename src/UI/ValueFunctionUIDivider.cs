/*
 * Script value function for a divider; its contract declares no inputs, and GetValue ignores both
 * vars and context.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.UI
{
    public class ValueFunctionUIDivider : ValueFunctionBase
    {
        public ValueFunctionUIDivider()
        {
            contract.label = "Create UI Divider";
            contract.description = "Creates a UI Divider.";
            contract.AddText ("Create a UI Divider.");

            contract.deliverType = typeof (UIDividerData);
        }

        public override async Task<object> GetValue(List<Evaluate> vars, Context context)
        {
            // A new UIDividerData is created on every call; nothing is cached.
            return new UIDividerData();
        }

        public override string GetTypeName()
        {
            return "UIDivider";
        }
    }
}
