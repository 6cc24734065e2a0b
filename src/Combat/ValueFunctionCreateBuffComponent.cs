using System.Collections.Generic;
using System.Threading.Tasks;
using QFSW.QC;
using Archmage.DataStructure;

namespace Archmage.Combat
{
	/// <summary>
	/// Builds an empty BuffComponentTemplate, so the contract declares no inputs.
	/// </summary>
	public class ValueFunctionCreateBuffComponent : ValueFunctionBase
	{
		public override string GetTypeName() => "CreateBuffComponent";

		public ValueFunctionCreateBuffComponent()
		{
			contract.label = "Create a BuffComponent";
			contract.description = "Returns a BuffComponent.";

			contract.deliverType = typeof(BuffComponentTemplate);
		}

		//The GetValue function is where we execute the value function and return its result.
		//This function MUST be an async Task returning an object: public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			// vars and context are never read, so any inputs passed in are ignored.
			return new BuffComponentTemplate();
		}
	}
}
