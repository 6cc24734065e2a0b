using System.Collections.Generic;
using System.Threading.Tasks;

namespace Archmage.DataStructure
{
    // ValueFunctions are custom methods that are part of the Evaluate system. They are somewhat like a custom
    // IL instruction and can do specific checks .
    public abstract class ValueFunctionBase : VECASpecific<ValueFunctionContract>
    {
        public abstract Task<object> GetValue(List<Evaluate> vars, Context context);
    }
}
